/*
 * Holds the state of the close-sale form: client details, catalog choices, sale and product type
 * ids, and flags for a closed change, a gain reason and a specification. SetClientInfo does the
 * main work: given a client id it fills the client fields, derives the next record number for the
 * order series and, unless the synced closings are ahead of the local count, builds a CloseList
 * draft from the choices, with fixed ids for empty ones. It then opens the close-sale page with a
 * new view model that carries the draft. The search commands navigate to the client and line list
 * pages.
 */
using CRM.Models;
using CRM.Resx;
using CRM.Services;
using CRM.SData;
using CRM.Utils;
using CRM.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    [QueryProperty(nameof(Param), nameof(Param))]
    public partial class CloseItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Stored from Shell query parameters; SetClientInfo takes its id as an argument rather
        /// than reading these.
        /// </summary>
        private string itemId;
        private string param;

        private List<string> status;

        /// <summary>
        /// Catalog lists for the pickers; the constructor starts four of them empty, while close
        /// statuses and gain reasons stay null until assigned.
        /// </summary>
        private List<DBClientType> _clientTypes;
        private List<DBFamily> _families;
        private ObservableCollection<DBFamilyWeight> _familyWeights;
        private List<DBProyect> _proyects;
        private List<DBCloseStatus> _closeStatuses;
        private List<DBGainReason> _gainReasons;

        public Command CommentCommand { get; }
        public Command SearchClientCommand { get; }
        public Command SearchLineCommand { get; }
        public Command AddCommand { get; }

        private string _clientMegaId;
        private int _clientId;
        private string _clientName;
        private string _contact;
        private string _line;
        private string _phone;
        private string _email;
        private DBClientType _clientTypeSelected;
        /// <summary>
        /// Label shown to the user: order series, a hyphen and the record number.
        /// </summary>
        private string _recordNumFormat;        
        private string _created;
        private int _volumn;
        private DBFamily _familySelected;
        private DBFamilyWeight _familyWeightSelected;
        private DBProyect _proyectSelected;
        private string _specify;
        private string _closeDateFormat;
        private DBCloseStatus _closeStatusSelected;
        private DBGainReason _gainReasonSelected;

        /// <summary>
        /// The sale and product type ids go into the draft as they stand; the Get...SelectedId
        /// helpers map picker text onto them.
        /// </summary>
        private int _saleOrder;
        private int _saleTypeSelected;
        private int _productTypeSelected;

        /// <summary>
        /// _recordNum becomes the draft's DOCUMENT_NUM; _localId is the client's local id and is
        /// written as the contact id.
        /// </summary>
        private string _recordNum;
        private int _localId = 0;

        /// <summary>
        /// CloseChange marks the draft closed with an order number, AddGains adds a gain reason and
        /// AddSpecify adds the specify text.
        /// </summary>
        private bool _closeChange;
        private bool _addGains;
        private bool _addSpecify;
        private DBSaleWork _saleswork;
        /// <summary>
        /// This is the total width shared by the user name and the record number. The padding is 9
        /// minus the user name length: for a 4-character user, 42 becomes "00042". A user name
        /// of 9 characters or more leaves the number unpadded.
        /// </summary>
        private const byte RECORD_LENGTH = 9;

        /// <summary>
        /// Wires the comment and search commands and starts four catalog lists empty; nothing is
        /// loaded from the database here.
        /// </summary>
        public CloseItemViewModel()
        {
            CommentCommand = new Command(OnCommentClicked);
            SearchClientCommand = new Command(OnSearchClientClicked);
            SearchLineCommand = new Command(OnSearchLineClicked);

            _families = new List<DBFamily>();
            _familyWeights = new ObservableCollection<DBFamilyWeight>();
            _proyects = new List<DBProyect>();
            _clientTypes = new List<DBClientType>();
        }

        public string ItemId
        {
            set
            {
                itemId = value;
            }
        }

        public string Param
        {
            set
            {
                param = value;
            }
        }

        /// <summary>
        /// Loads the client by its MegaId, builds a draft closing record with the choices made and
        /// hands it to a close-sale screen, which it opens. A null or empty id, or a client that
        /// is not found, only clears IsBusy.
        /// </summary>
        private void SetClientInfo(string itemId, bool reportNum)
        {
            // Set through the property so the id is shown even when the lookup that follows finds
            // nothing.
            ClientMegaId = itemId;

            if (ClientMegaId != null && ClientMegaId.Length > 0)
            {
                // Only the first row of the result is used.
                var client = SqlService.GetClientById(ClientMegaId);

                if(client != null && client.Count > 0)
                {
                    ClientName = client[0].NAME;
                    Line = client[0].LINK;
                    Email = client[0].EMAIL;
                    Phone = client[0].PHONE;
                    Contact = client[0].CONTACT;

                    _clientId = client[0].LocalId;

                    _localId = client[0].LocalId;

                    // When the client has no type id, the earlier selection is kept; the field is
                    // set directly, so the notification is raised by hand either way.
                    if (client[0].CLIENT_TYPE_ID != null)
                        _clientTypeSelected = SqlService.GetClientTypeById(client[0].CLIENT_TYPE_ID);
                    OnPropertyChanged(nameof(ClientTypeSelected));
                        
                    // int.Parse throws on a record that is not a number, and parsing drops leading
                    // zeros, so a stored "00042" is padded afresh to the width derived from
                    // RECORD_LENGTH.
                    var recordNum = int.Parse(SqlService.GetWorkLastRecord(Settings.OrderSerie)).ToString().PadLeft(Math.Max(0, RECORD_LENGTH - Settings.User.Length), '0');

                    // A second read, from the local service, gives the number kept in
                    // LastRecordNum; if it is not numeric, TryParse leaves 0, and the failed parse
                    // also chooses the start value below.
                    var last_num_work = LocalDataService.GetWorkLastRecord(Settings.OrderSerie);
                    int last_num_work_int;
                    var lastRecordParsed = int.TryParse(last_num_work, out last_num_work_int);
                    Settings.LastRecordNum = last_num_work_int;

                    var last_num_close_sync = SqlService.GetCloseLastRecord(Settings.OrderSerie);
                    // If the synced closing count is ahead of the local record, the user is shown
                    // the last document number and no draft is built; IsBusy is cleared as on the
                    // other paths.
                    if (last_num_close_sync > Settings.LastRecordNum)
                    {
                        var doc_number = SqlService.GetWorkLastRecordRes(Settings.OrderSerie);
                        Utils.Notifications.Success(string.Format(AppResources.CloseLastDocumentSyncMsg, doc_number));
                        IsBusy = false;
                        return;
                    }

                    // Without reportNum the draft and label use the padded value computed above.
                    _recordNum = recordNum;
                    RecordNumFormat = Settings.OrderSerie + "-" + recordNum;

                    // The new screen's view model gets the sale's local id now and the finished
                    // draft and flags further down.
                    var vm = new CloseSaleViewModel { SaleLocalId = saleLocalId };
                    CloseList closeinfo = new CloseList();


                    // With reportNum a parsed last number N gives IDControl N+1 and stores N under
                    // "workSOP"; an unparsed one gives 150000000 and stores 149999999, one below
                    // it. The record number is then reread and used unpadded for LastRecordNum,
                    // the draft and the label; int.Parse throws if it is not numeric.
                    if (reportNum == true)
                    {
                        if (lastRecordParsed)
                        {
                            Settings.IDControl = last_num_work_int + 1;
                            LocalDataService.UpdateControlID("workSOP", last_num_work_int);
                        }
                        else
                        {
                            Settings.IDControl = 150000000;
                            LocalDataService.UpdateControlID("workSOP", 149999999);
                        }

                        var num_local = SqlService.GetWorkLastRecord(Settings.OrderSerie);

                        Settings.LastRecordNum = int.Parse(num_local);
                        _recordNum = num_local;
                        RecordNumFormat = Settings.OrderSerie + "-" + num_local;
                    }
                    closeinfo.DOCUMENT_NUM = _recordNum;

                    closeinfo.ASSIGNED_TYPE = "C";
                    closeinfo.ACTIVITY_TYPE = "N";
                    closeinfo.QTY = Volumn;
                    // Null when the client has no type and none was picked, because ?. skips
                    // reading the id.
                    closeinfo.CLIENT_TYPE = _clientTypeSelected?.LocalId.ToString();

                    


                    closeinfo.CLIENT_CONTACT_ID = _localId;

                    closeinfo.SALE_TYPE_ID = _saleTypeSelected;
                    closeinfo.PRODUCT_TYPE_ID = _productTypeSelected;

                    // Empty choices fall back to fixed ids: family 4, family weight 4001, project
                    // 1, close status 1, and gain reason 1 when gains are on. Weight and gain
                    // reason are stored by MEGA_ID, while family, project and close status use
                    // LocalId.
                    if (_familySelected != null)
                    {
                        closeinfo.FAMILY_ID = _familySelected.LocalId;
                    }
                    else
                    {
                        closeinfo.FAMILY_ID = 4;
                    }
                        
                    if (_familyWeightSelected != null)
                    {
                        closeinfo.FAMILY_WEIGTH_TYPE_ID = _familyWeightSelected.MEGA_ID;
                    }
                    else
                    {
                        closeinfo.FAMILY_WEIGTH_TYPE_ID = 4001;
                    }
                        
                    if (_proyectSelected != null)
                    {
                        closeinfo.PROYECT_ID = _proyectSelected.LocalId;
                    }
                    else
                    {
                        closeinfo.PROYECT_ID = 1;
                    }

                    // IS_CLOSED starts at 2 and becomes 1 only when CloseChange is set, which also
                    // attaches SaleOrder as ORDER_NUM; otherwise ORDER_NUM is not set here.
                    closeinfo.IS_CLOSED = 2;
                    closeinfo.WHR_SERIE = Settings.OrderSerie;
                    closeinfo.SERIE_DOCUMENT = "1";
                    closeinfo.SALLER = Settings.User;
                    // The bill customer is looked up from the client id for each draft.
                    closeinfo.BILL_CUSTOMER = InvoiceHelper.ObtenerClienteFactura(ClientMegaId);

                    if(CloseChange)
                    {
                        closeinfo.IS_CLOSED = 1;
                        closeinfo.ORDER_NUM = SaleOrder.ToString();
                    }

                    if (CloseStatusSelected != null)
                    {
                        closeinfo.CLOSE_STATUS_ID = CloseStatusSelected.LocalId;
                    }
                    else
                    {
                        closeinfo.CLOSE_STATUS_ID = 1;
                    }

                    // SPECIFY_CHANGE and GAIN_REASON_ID are set only when their flags are on; the
                    // same flags are copied to the new view model.
                    if (AddSpecify == true)
                    {
                        closeinfo.SPECIFY_CHANGE = Specify;
                    }

                    if (AddGains == true)
                    {
                        if (GainReasonSelected != null)
                        {
                            closeinfo.GAIN_REASON_ID = GainReasonSelected.MEGA_ID;
                        }
                        else
                        {
                            closeinfo.GAIN_REASON_ID = 1;
                        }
                    }

                    // Marked as created and updated offline and not deleted.
                    closeinfo.CreatedOffline = 1;
                    closeinfo.UpdatedOffLine = 1;
                    closeinfo.ISDELETED = 0;

                    vm.CloseInfo = closeinfo;
                    vm.AddGains = AddGains;
                    vm.AddSpecify = AddSpecify;

                    Created = "y este es el created";

                    _localId = client[0].LocalId;

                    // IsBusy is cleared on every return path of this method, here just before
                    // navigation starts.
                    IsBusy = false;
                    // The navigation is not awaited, so this method returns before the close-sale
                    // screen shows.
                    Shell.Current.Navigation.PushAsync(new CloseSalesPage(vm));
                }
                else
                {
                    IsBusy = false;
                }
            }
            else
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only the displayed line changes; the draft built in SetClientInfo does not read Line.
        /// </summary>
        private void SetLine(string lineName)
        {
            Line = lineName;
        }

        /// <summary>
        /// Maps picker text to sale type ids 1 to 3; any other text keeps the previous id, which
        /// starts at 0.
        /// </summary>
        private void GetSaleTypeSelectedId(string selected)
        {
            if (selected == "Nueva")
            {
                _saleTypeSelected = 1;
            }
            else if(selected == "Cambio")
            {
                _saleTypeSelected = 2;
            }
            else if(selected == "Primera compra")
            {
                _saleTypeSelected = 3;
            }
        }

        /// <summary>
        /// Maps "Brands" to 2 and "NG Products" to 3; any other text keeps the previous id, which
        /// starts at 0.
        /// </summary>
        private void GetProductTypeSelectedId(string selected)
        {
            if(selected == "Brands")
            {
                _productTypeSelected = 2;
            }else if (selected == "NG Products")
            {
                _productTypeSelected = 3;
            }
        }

        async void OnCommentClicked(object obj)
        {

        }

        /// <summary>
        /// Shell resolves the page by route name, so the route must be registered under the class
        /// name.
        /// </summary>
        async void OnSearchClientClicked(object obj)
        {
            await Shell.Current.GoToAsync(nameof(ClientListPage));
        }

        async void OnSearchLineClicked(object obj)
        {
            await Shell.Current.GoToAsync(nameof(ClientLineListPage));
        }

        /// <summary>
        /// The form properties below raise PropertyChanged on every set, with no equality check.
        /// </summary>
        public List<string> Status
        {
            get { return status; }
            set { status = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The catalog setters are private, so only this class can replace the lists and notify the
        /// pickers.
        /// </summary>
        public List<DBFamily> Families
        {
            get { return _families; }
            private set { _families = value; OnPropertyChanged(); }
        }

        public ObservableCollection<DBFamilyWeight> FamilyWeights
        {
            get { return _familyWeights; }
            private set { _familyWeights = value; OnPropertyChanged(); }
        }

        public List<DBProyect> Proyects
        {
            get { return _proyects; }
            private set { _proyects = value; OnPropertyChanged(); }
        }

        public List<DBCloseStatus> CloseStatuses 
        {
            get { return _closeStatuses; }
            private set { _closeStatuses = value; OnPropertyChanged(); }
        }

        public List<DBGainReason> GainReasons
        {
            get { return _gainReasons; }
            private set { _gainReasons = value; OnPropertyChanged(); }
        }

        public DBClientType ClientTypeSelected
        {
            get { return _clientTypeSelected; }
            set { _clientTypeSelected = value; OnPropertyChanged(); }
        }

        public List<DBClientType> ClientTypes
        {
            get { return _clientTypes; }
            private set { _clientTypes = value; OnPropertyChanged(); }
        }

        public string ClientMegaId
        {
            get { return _clientMegaId; }
            set { _clientMegaId = value; OnPropertyChanged(); }
        }

        public string ClientName
        {
            get { return _clientName; }
            set { _clientName = value; OnPropertyChanged(); }
        }

        public string Email
        {
            get { return _email; }
            set { _email = value; OnPropertyChanged(); }
        }

        public string Contact
        {
            get { return _contact; }
            set { _contact = value; OnPropertyChanged(); }
        }

        public string Phone
        {
            get { return _phone; }
            set { _phone = value; OnPropertyChanged(); }
        }

        public string Line
        {
            get { return _line; }
            set { _line = value; OnPropertyChanged(); }
        }

        public string RecordNumFormat
        {
            get { return _recordNumFormat; }
            set { _recordNumFormat = value; OnPropertyChanged(); }
        }

        public string Created
        {
            get { return _created; }
            set { _created = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Copied into the draft's QTY.
        /// </summary>
        public int Volumn
        {
            get { return _volumn; }
            set { _volumn = value; OnPropertyChanged(); }
        }

        public DBFamily FamilySelected
        {
            get { return _familySelected; }
            set { _familySelected = value; OnPropertyChanged(); }
        }

        public DBFamilyWeight FamilyWeightSelected
        {
            get { return _familyWeightSelected; }
            set { _familyWeightSelected = value; OnPropertyChanged(); }
        }

        public DBProyect ProyectSelected
        {
            get { return _proyectSelected; }
            set { _proyectSelected = value; OnPropertyChanged(); }
        }

        public string Specify
        {
            get { return _specify; }
            set { _specify = value; OnPropertyChanged(); }
        }

        public string CloseDateFormat
        {
            get { return _closeDateFormat; }
            set { _closeDateFormat = value; OnPropertyChanged(); }
        }

        public DBCloseStatus CloseStatusSelected
        {
            get { return _closeStatusSelected; }
            set { _closeStatusSelected = value; OnPropertyChanged(); }
        }

        public DBGainReason GainReasonSelected
        {
            get { return _gainReasonSelected; }
            set { _gainReasonSelected = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Used as ORDER_NUM only when CloseChange is set.
        /// </summary>
        public int SaleOrder
        {
            get { return _saleOrder; }
            set { _saleOrder = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Setting these ids directly skips the text mapping done by the Get...SelectedId helpers.
        /// </summary>
        public int SaleTypeSelected
        {
            get { return _saleTypeSelected; }
            set { _saleTypeSelected = value; OnPropertyChanged(); }
        }

        public int ProductTypeSelected
        {
            get { return _productTypeSelected; }
            set { _productTypeSelected = value; OnPropertyChanged(); }
        }

        public bool AddSpecify
        {
            get { return _addSpecify; }
            set { _addSpecify = value; OnPropertyChanged(); }
        }

        public bool CloseChange
        {
            get { return _closeChange; }
            set { _closeChange = value; OnPropertyChanged(); }
        }
        public bool AddGains
        {
            get { return _addGains; }
            set { _addGains = value; OnPropertyChanged(); }
        }
    }
}
