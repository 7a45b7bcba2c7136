/*
 * Drives the sale edit form: client and line lookups, the close-status rules, saving, and moving
 * on to comments or the close page. A client lookup pads the entered number to RECORD_LENGTH
 * digits, fetches it online and caches it through DataStore; SetClientInfo then rereads the cached
 * copy, checks it and fills the contact fields. A line lookup follows the same fetch, cache, then
 * reread order through SetLine. Picking a close status sets AddSpecify, AddGains, CloseChange and
 * CloseDateFormat. The save and comment commands both call SaveSale first, treat the string "0" as
 * success, and show any other string as a message.
 */
using CRM.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using CRM.Views;
using CRM.DAL;

namespace CRM.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    [QueryProperty(nameof(Param), nameof(Param))]
    public partial class EditItemViewModel : BaseViewModel
    {
        private string itemId;
        private string param;
        private List<DBClientType> _clientTypes;
        private List<DBFamily> _familyList;
        private ObservableCollection<DBFamily> _families;
        private ObservableCollection<DBFamilyWeight> _familyWeights;
        private List<DBProyect> _proyects;
        private List<DBCloseStatus> _closeStatuses;
        private List<DBGainReason> _gainReasons;
        public Command CommentCommand { get; }
        public Command SearchClientCommand { get; }
        public Command SearchLineCommand { get; }
        public Command AddCommand { get; }
        private string _clientMegaId;
        /// <summary>
        /// Compared with the cached client's Id in SetClientInfo; when the two are equal, the
        /// pending-opportunity message is built locally and the server is not asked.
        /// </summary>
        private int _clientId;
        private string _clientName;
        private string _contact;
        private string _line;
        private int _lineId;
        private string _phone;
        private string _email;
        private DBClientType _clientTypeSelected;
        private string _recordNumFormat;
        private string _created;
        private int _volumn;
        private DBFamily _familySelected;
        private DBFamilyWeight _familyWeightSelected;
        private DBProyect _proyectSelected;
        private string _specify;
        private DBCloseStatus _closeStatusSelected;
        private DBGainReason _gainReasonSelected;
        private int _saleOrder;
        private int _saleTypeSelected;
        private int _productTypeSelected;
        private DateTime _createdDate;
        /// <summary>
        /// Passed as Datefrom on the sale change written after a closed-won save; because it is
        /// nullable, that change can carry no date.
        /// </summary>
        private DateTime? _closeDate;
        private string _closeDateFormat;
        private string _recordNum;
        /// <summary>
        /// Local key of the sale. It is used to reload the sale after saving and is passed as
        /// LocalId, ItemId and SaleLocalId when navigating.
        /// </summary>
        private int _localId;
        /// <summary>
        /// _closeChange, _addGains and _addSpecify are set together by
        /// CloseStatus_SelectedIndexChanged. After a successful save, _addGains and _addSpecify
        /// decide whether the close page opens.
        /// </summary>
        private bool _closeChange;
        private bool _addGains;
        private bool _addSpecify;
        private DBSaleWork _saleswork;
        /// <summary>
        /// Length a client number must have. Shorter input is left-padded with zeros, and longer
        /// input is rejected in OnSearchClientClicked.
        /// </summary>
        private const byte RECORD_LENGTH = 9;

        public EditItemViewModel()
        {
            AddCommand = new Command(OnSaveClicked);
            CommentCommand = new Command(OnCommentClicked);
            SearchClientCommand = new Command(OnSearchClientClicked);
            SearchLineCommand = new Command(OnSearchLineClicked);
        }

        /// <summary>
        /// Plain field setters: unlike most properties here, ItemId and Param raise no change
        /// notification when Shell fills them.
        /// </summary>
        public string ItemId
        {
            get => itemId;
            set => itemId = value;
        }
        
        public string Param
        {
            get => param;
            set => param = value;
        }

        /// <summary>
        /// Fills the client fields from the locally cached client after a lookup. The work is
        /// posted to the main thread and not awaited, so the caller returns before the fields
        /// change. Each field is written directly and its change is raised by hand. The returned
        /// string is shown in an alert in every case.
        /// </summary>
        private void SetClientInfo(string itemId, bool reportNum)
        {
            // Written to the field directly, so no change notification for ClientMegaId is raised
            // here.
            this._clientMegaId = itemId;

            Device.BeginInvokeOnMainThread(async () =>
            {
                var client = await DataStore.GetClientAsync(itemId);

                var _cliente = await DataStore.GetCustomAsync();
               
                // The server call takes the blacklist check as an int: 1 when the custom record
                // grants the permission, otherwise 0.
                int _clientwithBlacklist = _cliente.verify_blacklist_individual_permission ? 1 : 0;
                
                // Asks the server only when the cached client's Id differs from _clientId.
                // Otherwise the pending-opportunity text is built locally, and the next check
                // treats that text as a rejection.
                string result = _clientId != client.Id ? await MainService.CustomerService.GetValidClientAsync(itemId, _clientwithBlacklist) : $"{itemId} {TongueExtensions.Translate("Con_este_cliente_tienes_vinculado_oportunidad_pendiente")}";

                // Every result except that exact text is accepted; when the server returns the
                // same text, the fields are cleared just as in the local case.
                if (result != $"{itemId} {TongueExtensions.Translate("Con_este_cliente_tienes_vinculado_oportunidad_pendiente")}")
                {
                    // reportNum lets a caller keep the current record number format;
                    // OnSearchClientClicked passes true.
                    if (reportNum)
                    {
                        this._recordNumFormat = client.RecordNumFormat;                     
                        this.OnPropertyChanged(nameof(this.RecordNumFormat)) ;                        
                    }
                    
                    this._email = client.Email;
                    this.OnPropertyChanged(nameof(this.Email));
                    
                    this._contact = client.Contact;
                    this.OnPropertyChanged(nameof(this.Contact));
                    
                    this._phone = client.Phone;
                    this.OnPropertyChanged(nameof(this.Phone));
                    
                    // Matches the client's type against the loaded list; the selection becomes
                    // null when no entry has that Id.
                    this._clientTypeSelected = this._clientTypes.FirstOrDefault(it => it.Id == client.ClientTypeId);
                    this.OnPropertyChanged(nameof(this.ClientTypeSelected));
                }
                else
                {
                    this._recordNumFormat = TongueExtensions.Translate("Sin_numero_de_registro");
                    this.OnPropertyChanged(nameof(this.RecordNumFormat));
                    
                    this._email = string.Empty;
                    this.OnPropertyChanged(nameof(this.Email));
                    
                    this._contact = string.Empty;
                    this.OnPropertyChanged(nameof(this.Contact));
                    
                    this._phone = string.Empty;
                    this.OnPropertyChanged(nameof(this.Phone));
                    
                    // Falls back to the first client type in the list, or to null when the list is
                    // empty.
                    this._clientTypeSelected = this._clientTypes.FirstOrDefault(it => it.Id == (this._clientTypes.Any() ? this._clientTypes[0].Id : 0));
                    this.OnPropertyChanged(nameof(this.ClientTypeSelected));
                }

                await App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), result, "OK");
            });
        }

        /// <summary>
        /// Reads the line from the local store by its id as a string and shows its name. The work
        /// is posted to the main thread and not awaited.
        /// </summary>
        private void SetLine(string itemId)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var line = await DataStore.GetLineAsync(itemId);
                this._line = line.Name;
                OnPropertyChanged(nameof(this.Line));
            });
        }

        /// <summary>
        /// Saves, then decides where to go. On success the sale is reloaded by _localId. A
        /// closed-won sale also gets a stage change record and a request for pending changes before
        /// navigation.
        /// </summary>
        private async void OnSaveClicked(object obj)
        {
            string result = await SaveSale();

            if (result == "0")
            {
                DBSaleWork sale = await DataStore.GetItemAsync(this._localId);

                if (sale.SaleStatusId == AppConstants.SaleStatus.CERRADA_GANADO)
                {
                    // Gives the stage id of the closed stage for this sale, which becomes StageId
                    // of the change.
                    DBSaleWork saleDetail = DataStore.GetCloseStatusSaleDetail(AppConstants.SaleStatus.ETAPAS.CERRADO, this._localId);
                       
                    // StatusSale stays nuevo for a sale that is still nuevo; any other sale is
                    // marked editado. vendedor_code, Supervisor and CreatedOnMovil are copied from
                    // the sale.
                    DBSaleChange saleChange = new DBSaleChange()
                    {
                        StageId = saleDetail.StageId,
                        Datefrom = this._closeDate,
                        SaleLocalId = this._localId,
                        Datecreated = this._createdDate,
                        vendedor_code = sale.vendedor_code,
                        Supervisor = sale.Supervisor,
                        StatusSale = sale.StatusSale == (int)enumState.nuevo ? (int)enumState.nuevo : (int)enumState.editado,
                        CreatedOnMovil = sale.CreatedOnMovil
                    };
                    
                    await DataStore.AddSaleChange(saleChange);
                    // Runs after AddSaleChange has finished, so the new change is already stored
                    // when pending changes are requested.
                    Backgrounder.DoRequestPendingChange();
                }

                // Both closed statuses set _addGains, so either one opens the close page with the
                // sale's LocalId; an open status just pops back.
                if (this._addSpecify || this._addGains)
                {
                    await Shell.Current.GoToAsync($"{nameof(CloseSalesPage)}?{nameof(CloseSaleViewModel.LocalId)}={this._localId.ToString()}");
                }
                else
                {
                    await Shell.Current.Navigation.PopAsync();
                }
            }
            else
            {
                // On failure the loader is closed, as in OnCommentClicked, and the returned string
                // becomes the alert text.
                await MainService.CloseLoader();
                await App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), result, "OK");
            }
        }

        private async void OnCommentClicked(object obj)
        {
            // The sale is saved first so the comments page gets a valid local id. The same id is
            // passed as both ItemId and SaleLocalId, with CanAdd=true.
            string result = await SaveSale();

            if (result == "0")
            {
                // The route uses the lowercased page name, while CloseSalesPage above is used with
                // its own case.
                await Shell.Current.GoToAsync($"{nameof(CommentsPage).ToLower()}?{nameof(CommentsViewModel.ItemId)}={this._localId.ToString()}&{nameof(CommentsViewModel.SaleLocalId)}={this._localId.ToString()}&{nameof(CommentsViewModel.CanAdd)}=true");
            }
            else
            {
                await MainService.CloseLoader();
                await App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), result, "OK");
            }
        }

        public ObservableCollection<DBFamily> Families
        {
            get => _families;
            private set => SetProperty(ref _families, value);
        }

        public ObservableCollection<DBFamilyWeight> FamilyWeights
        {
            get => _familyWeights;
            private set => SetProperty(ref _familyWeights, value);
        }

        public List<DBProyect> Proyects
        {
            get => _proyects;
            private set => SetProperty(ref _proyects, value);
        }

        public List<DBCloseStatus> CloseStatuses
        {
            get => _closeStatuses;
            private set => SetProperty(ref _closeStatuses, value);
        }

        public List<DBGainReason> GainReasons
        {
            get => _gainReasons;
            private set => SetProperty(ref _gainReasons, value);
        }

        public string ClientMegaId
        {
            get => _clientMegaId;
            set => SetProperty(ref _clientMegaId, value);
        }

        public string ClientName
        {
            get => _clientName;
            set => SetProperty(ref _clientName, value);
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string Contact
        {
            get => _contact;
            set => SetProperty(ref _contact, value);
        }

        public string Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }

        public string Line
        {
            get => _line;
            set => SetProperty(ref _line, value);
        }

        public string RecordNumFormat
        {
            get => _recordNumFormat;
            set => SetProperty(ref _recordNumFormat, value);
        }

        public string Created
        {
            get => _created;
            set => SetProperty(ref _created, value);
        }

        public int Volumn
        {
            get => _volumn;
            set => SetProperty(ref _volumn, value);
        }

        public DBFamily FamilySelected
        {
            get => _familySelected;
            set => SetProperty(ref _familySelected, value);
        }

        public DBFamilyWeight FamilyWeightSelected
        {
            get => _familyWeightSelected;
            set => SetProperty(ref _familyWeightSelected, value);
        }

        public DBProyect ProyectSelected
        {
            get => _proyectSelected;
            set => SetProperty(ref _proyectSelected, value);
        }

        public string Specify
        {
            get => _specify;
            set => SetProperty(ref _specify, value);
        }

        public string CloseDateFormat
        {
            get => _closeDateFormat;
            set => SetProperty(ref _closeDateFormat, value);
        }

        /// <summary>
        /// Called by the page with the chosen DBCloseStatus as sender. The rules depend on the
        /// item's position in CloseStatuses, not on its Id, so the list order must match the
        /// CloseStatus values. Example: when the chosen item sits at the position equal to
        /// CERRADO_NO_GANADO, AddSpecify, AddGains and CloseChange all become true, and
        /// CloseDateFormat becomes tomorrow's UTC date as dd/MM/yyyy. An item that is not in the
        /// list gives -1 and falls to the open case.
        /// </summary>
        public void CloseStatus_SelectedIndexChanged(object sender, EventArgs e, ScrollView scrollElem)
        {
            DBCloseStatus closeStatusSelected = (DBCloseStatus)sender;
            var index = CloseStatuses.FindIndex(i => i.Id == closeStatusSelected.Id);
            if (index == (int)CloseStatus.CERRADO_NO_GANADO)
            {
                this._addSpecify = true;
                OnPropertyChanged(nameof(AddSpecify));
            }
            else
            {
                this._addSpecify = false;
                OnPropertyChanged(nameof(AddSpecify));
            }

            // Closed-won shows gains with an empty close date. Open hides gains and proposes a
            // date one year ahead. CloseChange is true only for not-won.
            switch (index) {
                case (int)CloseStatus.CERRADO_GANADO:
                    {
                        this._addGains = true;
                        this._closeChange = false;
                        this._closeDateFormat = string.Empty;
                        OnPropertyChanged(nameof(CloseChange));
                        OnPropertyChanged(nameof(AddGains));
                        OnPropertyChanged(nameof(CloseDateFormat));
                    }
                    break;
                case (int)CloseStatus.CERRADO_NO_GANADO:
                    {
                        this._addGains = true;
                        this._closeChange = true;
                        this._closeDateFormat = DateTime.UtcNow.AddDays(1).ToString("dd/MM/yyyy");
                        OnPropertyChanged(nameof(CloseChange));
                        OnPropertyChanged(nameof(AddGains));
                        OnPropertyChanged(nameof(CloseDateFormat));
                    }
                    break;
                default: //Open
                    {
                        this._addGains = false;
                        this._closeChange = false;
                        this._closeDateFormat = DateTime.UtcNow.AddYears(1).ToString("dd/MM/yyyy");
                        OnPropertyChanged(nameof(CloseChange));
                        OnPropertyChanged(nameof(AddGains));
                        OnPropertyChanged(nameof(CloseDateFormat));
                    }
                    break;
            }
            
            //Workaround para asegurar el scroll
            Device.StartTimer(TimeSpan.FromSeconds(0.3), () =>
            {
                // Scrolls once, with animation, to y 600; returning false stops the timer from
                // repeating. The scroll task is not awaited.
                scrollElem.ScrollToAsync(0, 600, true);

                return false;
            });
        }

        public DBCloseStatus CloseStatusSelected
        {
            get => _closeStatusSelected;
            set
            {
                // A null from the picker is ignored, so the last chosen status stays selected.
                if(value != null)
                {
                    SetProperty(ref _closeStatusSelected, value);                    
                }
            }
        }

        public DBGainReason GainReasonSelected
        {
            get => _gainReasonSelected;
            set => SetProperty(ref _gainReasonSelected, value);
        }

        public int SaleOrder
        {
            get => _saleOrder;
            set => SetProperty(ref _saleOrder, value);
        }

        public int SaleTypeSelected
        {
            get => _saleTypeSelected;
            set => SetProperty(ref _saleTypeSelected, value);
        }

        public List<DBClientType> ClientTypes
        {
            get => _clientTypes;
            private set => SetProperty(ref _clientTypes, value);
        }

        public DBClientType ClientTypeSelected
        {
            get => _clientTypeSelected;
            set => SetProperty(ref _clientTypeSelected, value);
        }

        public int ProductTypeSelected
        {
            get => _productTypeSelected;
            set => SetProperty(ref _productTypeSelected, value);
        }

        public bool AddSpecify
        {
            get => _addSpecify;
            set => SetProperty(ref _addSpecify, value);
        }

        public bool CloseChange
        {
            get => _closeChange;
            set => SetProperty(ref _closeChange, value);
        }

        public bool AddGains
        {
            get => _addGains;
            set => SetProperty(ref _addGains, value);
        }

        /// <summary>
        /// Validates the entered number, then fetches the client online. Example: "12345" passes
        /// the length check and becomes "000012345", while a 10-digit number is rejected before any
        /// loader is shown.
        /// </summary>
        private async void OnSearchClientClicked(object obj)
        {
            if (string.IsNullOrEmpty(this._clientMegaId))
                await App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), TongueExtensions.Translate("Ingrese_el_numero_de_mega"), TongueExtensions.Translate("Aceptar"));
            else
            {
                if (this._clientMegaId.Length > RECORD_LENGTH)
                    await App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), $"{TongueExtensions.Translate("El_número_mega_debe_de_contener")} {RECORD_LENGTH} {TongueExtensions.Translate("digitos")}", TongueExtensions.Translate("Aceptar"));                
                else
                {
                    await MainService.ShowLoader(TongueExtensions.Translate("Buscando_cliente"));
                    // The padded value is written to the field directly, so the bound ClientMegaId
                    // is not notified of it here.
                    if (this._clientMegaId.Length != RECORD_LENGTH)
                        this._clientMegaId = this._clientMegaId.PadLeft(RECORD_LENGTH, '0');

                    if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        var result = await MainService.CustomerService.GetClientAsync(this._clientMegaId);

                        // A result that exists but is not saved is handled like a failed lookup,
                        // and its ErrorMessage is shown. With no result, the alert text is null.
                        if (result != null && result.IsSaved)
                        {
                            var c = new DBClient()
                            {
                                Id = result.Id,
                                Name = result.Name,
                                ClientTypeId = result.ClientTypeId,
                                Email = result.Email,
                                RecordNumFormat = result.RecordNumFormat,
                                RecordNum = result.RecordNum,
                                Contact = result.Contact,
                                Phone = result.Phone,
                                ClientCode = result.ClientCode,
                                ReportedByUserId = result.ReportedByUserId
                            };
                            // Caches the client so that SetClientInfo can read it back from
                            // DataStore. Any reply other than "OK" is shown, but the flow still
                            // goes on to SetClientInfo.
                            var response = await DataStore.AddClientAsync(c);                            

                            if(response != "OK")
                                await App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), response, "OK");

                            await MainService.CloseLoader();
                            // Runs after the loader is closed. SetClientInfo returns at once and
                            // does its work on the main thread.
                            SetClientInfo(this._clientMegaId, true);
                        }
                        else
                        {
                            await MainService.CloseLoader();
                            await App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), result?.ErrorMessage, TongueExtensions.Translate("Aceptar"));
                        }
                    }
                    else
                    {
                        await MainService.CloseLoader();
                        // When offline, only an alert is shown; nothing is cached or filled.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            App.Current.MainPage.DisplayAlert("Alerta", TongueExtensions.Translate("Busqueda_de_cliente_no_disponible"), "Aceptar");
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same fetch, cache and reread order as the client search, keyed by _lineId
        /// with the session company id. A value of 0 counts as no line entered.
        /// </summary>
        private async void OnSearchLineClicked(object obj)
        {
            if (this._lineId == 0)
                await App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), TongueExtensions.Translate("Por_favor_verifique"), TongueExtensions.Translate("Aceptar"));
            else
            {
                await MainService.ShowLoader(TongueExtensions.Translate("Buscando_línea"));

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    var request = new TableRequestOptionEntity<int> { Key = this._lineId, CompanyId = MainService.CustomerService.CompanyId };
                    var response = await DataStore.GetOptionOnlineWithKeyAsync(AppConstants.PATH_LINE, request);

                    if (response != null)
                    {
                        var c = new DBLine
                        {
                            Id = response.Id,
                            Name = response.Name,
                        };
                        // Stores the fetched line locally. SetLine then reads it back by id, even
                        // when this reply is not "OK".
                        var result = await DataStore.AddLineAsync(c);

                        await MainService.CloseLoader();

                        if(result != "OK") 
                            await App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), result, "OK");
                        
                        this.SetLine(this._lineId.ToString());
                    }
                    else
                    {
                        await MainService.CloseLoader();
                        // A null response means no line is registered with that number.
                        await App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), $"{TongueExtensions.Translate("La_línea_número")} {this._lineId} {TongueExtensions.Translate("no_se_encuentra_registrada_en_el_sistema")}", TongueExtensions.Translate("Aceptar"));
                    }
                }
                else
                {
                    await MainService.CloseLoader();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        App.Current.MainPage.DisplayAlert(TongueExtensions.Translate("Alerta"), TongueExtensions.Translate("Busqueda_de_línea_no_disponible"), "Aceptar");
                    });
                }
            }
        }
    }
}
