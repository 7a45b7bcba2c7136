/*
 * Drives the screen that creates an opportunity, or opens an existing document, for one client.
 * Shell query values arrive in the write-only ItemId and Param setters. ItemId parses a JSON-like
 * string and takes one of two paths. On the document path it checks that the document is free and
 * preselects defaults from its volume data. On the create path it loads a customer or prospect row
 * and derives currency-based defaults. Both paths then request a record number in the background.
 * OnSaveClicked reads the fields these steps filled, saves through CrmManager and returns to the
 * previous page.
 */
using CRM.Dal;
using CRM.Models;
using CRM.Plugins;
using CRM.Resx;
using CRM.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Constants = CRM.Dal.Constants;

namespace CRM.ViewModels
{
    /// <summary>
    /// Shell copies the query keys ItemId and Param into the setters of the same names, and each
    /// assignment starts loading work at once.
    /// </summary>
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    [QueryProperty(nameof(Param), nameof(Param))]
    public class NewItemViewModel : BaseViewModel
    {
        private string itemId;
        private string param;
        /// <summary>
        /// Offered to the view through Status, and only the create-new path of SetClientId
        /// publishes it; OnSaveClicked compares the service's pTroStatus against the same resource
        /// strings.
        /// </summary>
        private List<string> status = new() 
        { 
            BaseTextResources.OpportunityStatus1, 
            BaseTextResources.OpportunityStatus2, 
            BaseTextResources.OpportunityStatus3 
        };

        // PRIVATE Field VALUES
        private List<DBClientType> _clientTypes;
        /// <summary>
        /// _familyList keeps every family from the last GetOpportunityProperties call, while
        /// _families is the subset bound to the view, filtered to one Id.
        /// </summary>
        private List<DBFamily> _familyList;
        private ObservableCollection<DBFamily> _families;
        private ObservableCollection<DBFamilyWeight> _familyWeights;
        private List<DBProyect> _proyects;
        private List<DBCloseStatus> _closeStatuses;
        private List<DBGainReason> _gainReasons;
        private readonly Command _commentCommand;
        private readonly Command _searchClientCommand;
        private readonly Command _searchLineCommand;
        private readonly Command _addCommand;

        // BUILD IN
        public Command CommentCommand { get; }
        public Command SearchClientCommand { get; }
        public Command SearchLineCommand { get; }
        public Command AddCommand { get; }

        // MAIN Section
        private string _clientMegaId = null;
        /// <summary>
        /// Filled from the query by SetClientId and read by OnSaveClicked and OnSearchLineClicked;
        /// it is 0 until a query value arrives.
        /// </summary>
        private int _clientId = 0;                  // Campo del Cliente Oculto
        private string _clientName;
        private string _contact;
        private string _line;
        /// <summary>
        /// 0 means no line, and OnSaveClicked then skips the line lookup; SetLine and SetClientId
        /// both overwrite it, so whichever runs last wins.
        /// </summary>
        private int _lineId = 0;                    // Campo de la Línea Oculto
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

        // SUCCESS Section
        private DBCloseStatus _closeStatusSelected;
        private DBGainReason _gainReasonSelected;
        private int _saleOrder;
        private int _saleTypeSelected;
        private int _productTypeSelected;
        private DateTime _createdDate;
        /// <summary>
        /// Null until the SP_m reset in SetClientId or OnSaveClicked assigns it; OnSaveClicked
        /// always assigns it before SaveDocumentClosing reads it.
        /// </summary>
        private DateTime? _closeDate;
        private string _closeDateFormat;
        private string _recordNum;
        private int _localId;
        private bool _closeChange;
        private bool _addGains;
        private bool _addSpecify;

        // CONSTANTS
        private const byte RECORD_LENGTH = 9;

        /// <summary>
        /// Catalogs are read synchronously here, so ClientTypes, Proyects, CloseStatuses and
        /// GainReasons already hold their lists when Shell applies ItemId and SetClientId picks
        /// defaults from them. SaveCommand is inherited. Each other command is kept in a readonly
        /// field and exposed through a get-only property holding the same instance.
        /// </summary>
        public NewItemViewModel()
        {
            _commentCommand = new Command(OnCommentClicked);
            _searchClientCommand = new Command(OnSearchClientClicked);
            _searchLineCommand = new Command(OnSearchLineClicked);
            _addCommand = new Command(OnAddLineClicked);

            SaveCommand = new Command(OnSaveClicked);
            CommentCommand = _commentCommand;
            ClientTypes = DataStore.GetCatalog<DBClientType>();
            Proyects = DataStore.GetCatalog<DBProyect>();
            CloseStatuses = DataStore.GetCatalog<DBCloseStatus>();
            GainReasons = DataStore.GetCatalog<DBGainReason>();
            SearchClientCommand = _searchClientCommand;
            SearchLineCommand = _searchLineCommand;
            AddCommand = _addCommand;
        }

        /// <summary>
        /// Asks the service for a new record number for ClientMegaId and writes it into
        /// RecordNumFormat. Being async void, it lets callers continue at once, so the number can
        /// arrive after SetClientId has returned. That is why OnSaveClicked falls back to
        /// CrmManager.OppNumResult when RecordNumFormat parses to 0. Each failure writes a DBLog
        /// row; the service-reported failures also raise an alert, while an exception is only
        /// logged.
        /// </summary>
        private async void GetWSReportNum()
        {
            try
            {
                bool goNext = Constants.CreatedConnection;

                // The service is called only when the connection flag is true, and its bool result
                // then replaces goNext. False therefore means no connection or a failed call, and
                // both reach the same else branch.
                goNext = goNext ? await CrmManager.GetOpportunityNumber(ClientMegaId, Constants.UserProfile.UserCode).ConfigureAwait(false) : Constants.CreatedConnection;

                // The answer is read from CrmManager.OppNumResult, state shared with the call, not
                // from the return value; a null result or no_conexion counts as an unknown
                // failure.
                if (goNext && CrmManager.OppNumResult != null && !CrmManager.OppNumResult.no_conexion)
                {
                    if (CrmManager.OppNumResult.pTroRecordNr > 0)
                    {
                        // e.g. pTroRecordNr 57 gives "000057"; OnSaveClicked later turns it back
                        // into 57 with int.TryParse.
                        RecordNumFormat = CrmManager.OppNumResult.pTroRecordNr.ToString($"D{RECORD_LENGTH - 3}");
                    }
                    else
                    {
                        // A number of zero or below means the service answered with its own
                        // errores text, which is kept in the log row.
                        DBLog dBLog = new()
                        {
                            IdUsuario = Constants.UserProfile.UserCode,
                            Modulo = "NewItemViewModel.cs",
                            Titulo = "Retorno de Error del Servicio REST",
                            Descripcion = "Existe un error al Generar un Numero de Reporte: \r\n " + CrmManager.OppNumResult.errores
                        };

                        await App.Database.SaveLogAsync(dBLog).ConfigureAwait(false);

                        // After ConfigureAwait(false) the code may be on a worker thread, so the
                        // alert is posted to the UI thread; this method does not wait for the user
                        // to dismiss it.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Application.Current.MainPage.DisplayAlert(BaseTextResources.Caption_ErrorREST, BaseTextResources.Caption_WSErrorREST, BaseTextResources.Accept);
                        });
                    }
                }
                else
                {
                    DBLog dBLog = new()
                    {
                        IdUsuario = Constants.UserProfile.UserCode,
                        Modulo = "NewItemViewModel.cs",
                        Titulo = "Retorno de Error no Controlado del Servicio REST",
                        Descripcion = "Existe un error no Controlado al Generar un Numero de Reporte"
                    };

                    await App.Database.SaveLogAsync(dBLog).ConfigureAwait(false);

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.DisplayAlert(BaseTextResources.Caption_ErrorREST, BaseTextResources.Caption_WSErrorREST_UNK, BaseTextResources.Accept);
                    });
                }
            }
            catch (Exception ex)
            {
                // The user is not told here, and RecordNumFormat keeps whatever it held before the
                // call.
                DBLog dBLog = new()
                {
                    IdUsuario = Constants.UserProfile.UserCode,
                    Modulo = "NewItemViewModel.cs",
                    Titulo = "ERROR en GetWSReportNum()",
                    Descripcion = "Excepcion al Generar Numero de Reporte: " + ex.Message
                };

                _ = await App.Database.SaveLogAsync(dBLog).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Write-only. The value is handed to SetClientId. The picked client comes as a navigation
        /// parameter, which Shell does not keep, so returning to the screen does not reload it.
        /// </summary>
        public string ItemId
        {
            set => SetClientId(value);
        }
        /// <summary>
        /// Write-only like ItemId; the Param query value goes to SetLine, which looks up a customer
        /// line by it.
        /// </summary>
        public string Param
        {
            set => SetLine(value);
        }

        /// <summary>
        /// Loads the screen from the ItemId value, a JSON-like text read by the stringToJSON
        /// extension. A value containing SP_m or SP_vw takes the document path: the document number
        /// CD is checked with DocOpened, and only an available document gets defaults, while
        /// otherwise the user sees the service's message and the page is popped. Any other value
        /// creates a new record from a customer or prospect row. Successful loads end by starting
        /// GetWSReportNum.
        /// </summary>
        private async void SetClientId(string itemId)
        {
            // Posibles valores:
            // Paso 1: {CD:123412,clientId:'404',lineId:'111',prospecto:true} | {CD:123412,clientId:'404',lineId:'111',prospecto:'false'}
            // Paso 2: {CD:123412,clientId:'404',lineId:'111',prospecto:true,SP:vw} | {CD:123412,clientId:'404',lineId:'111',prospecto:true,SP:m} | {CD:123412,clientId:'404',lineId:'111',prospecto:'false',SP:vw}

            if (itemId != null)
            {
                // SP_m also resets the close fields: AddGains is turned off, the close and created
                // dates become today at midnight, and any comments already held are cleared.
                if (itemId.Contains(BaseTextResources.SP_m))
                {
                    AddGains = false;
                    CloseDateFormat = DateTime.Now.ToString("dd/MM/yyyy");
                    // Round-trips through "dd/MM/yyyy" text, read back in that format whatever
                    // the phone's culture. The result carries the date only, at midnight.
                    _createdDate = DateTime.ParseExact(CloseDateFormat, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    _closeDate = DateTime.ParseExact(CloseDateFormat, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    // Limpiar los comentarios
                    Comments.Clear();
                    sCommentsText = string.Empty;
                }

                // SP_m is listed here too, so an SP_m value gets the reset above and then the
                // whole document path below.
                if (itemId.Contains(BaseTextResources.SP_m) || itemId.Contains(BaseTextResources.SP_vw))
                {
                    stringToJSON itemJSON = new StringReader(itemId).stringToJSON();

                    var docOpenedResult = await CrmManager.DocOpened(itemJSON.CD).ConfigureAwait(false);
                    // The property pattern makes a null result count as unavailable: status 0
                    // gives docClosed true, and any other status or null takes the else branch.
                    bool docClosed = docOpenedResult is { status: 0 };

                    // The ids are copied before the availability branch, so they stay set even
                    // when the page is later popped; Convert.ToInt32 throws on non-numeric text,
                    // and this method has no catch.
                    _clientId = Convert.ToInt32(itemJSON.clientId);
                    _lineId = Convert.ToInt32(itemJSON.lineId);

                    if (docClosed)
                    {
                        // Ya se verificó que Docto esté DISPONIBLE

                        int personIdFromClient = CrmManager.PersonIdFromClient(_clientId);
                        // These three stay 0 when the volume call fails or returns no rows, and 0
                        // then becomes the family filter and the client-type id below.
                        int volumeId = 0;
                        int fabricTypeId = 0;
                        int weightClassId = 0;

                        DBVendor dataResult = await App.Database.GetPersonAsync(personIdFromClient);

                        // Volume data for the client and its person; only the first returned row
                        // is used.
                        var docOpenedVolumeResult = await CrmManager.DocOpened_volumen(_clientId, personIdFromClient).ConfigureAwait(false);

                        if (docOpenedVolumeResult is { no_conexion: false, volumenes: { Count: > 0 } })
                        {
                            DocOpenedVolumeResult.VolumenesResult volume = docOpenedVolumeResult.volumenes.FirstOrDefault();

                            volumeId = volume.troVolumeId;
                            fabricTypeId = volume.woTypeId;
                            weightClassId = volume.weightId;
                        }

                        // ********************************************************************************************
                        /// En una venta nueva, se debe pintar Propietario por ClientId Nuevo, Familia y Tipo por Default   
                        // ********************************************************************************************

                        // With no person stored for the client, the number waits for GetWSReportNum.
                        RecordNumFormat = dataResult?.RfcStr;

                        // fabricTypeId, the woTypeId of the first volume row, is the second
                        // argument; the returned familias list is the full set from which
                        // weightClassId picks a family.
                        var dr = await CrmManager.GetOpportunityProperties("0", fabricTypeId.ToString());
                        _familyList = dr.familias;
                        // Only entries whose Id equals weightClassId are offered, and a null
                        // familias gives an empty collection instead of null.
                        Families = new ObservableCollection<DBFamily>(_familyList?.Where(d => d.Id == weightClassId) ?? Enumerable.Empty<DBFamily>());

                        FamilySelected = Families.FirstOrDefault();
                        if (_familyList != null)
                        {
                            // This second pick, by the same Id over the full list, gives the same
                            // first match as the line above. FamilyWeights is rebuilt only when
                            // the list exists; otherwise it keeps its previous collection, which
                            // can still be null, hence the ?. on the next line.
                            FamilySelected = _familyList.FirstOrDefault(d => d.Id == weightClassId);
                            FamilyWeights = FamilySelected is null ? new ObservableCollection<DBFamilyWeight>() : new ObservableCollection<DBFamilyWeight>(FamilySelected.Weights);
                        }

                        FamilyWeightSelected = FamilyWeights?.FirstOrDefault();

                        // volumeId, the troVolumeId of the first row, doubles as the client-type
                        // id; with no volume row it is 0, and the selection is the type with Id 0
                        // or null.
                        ClientTypeSelected = ClientTypes.FirstOrDefault(d => d.Id == volumeId);
                        ProyectSelected = Proyects.FirstOrDefault();

                        // The setting must hold digits, because int.Parse runs inside the filter
                        // for each candidate. An empty setting leaves CloseStatusSelected
                        // untouched, and that setter ignores a null match.
                        string troCloseReasonId = await Settings.DefaultCloseReason;

                        if (!string.IsNullOrEmpty(troCloseReasonId))
                        {
                            CloseStatusSelected = CloseStatuses.Where(c => c.CloseReasonId == int.Parse(troCloseReasonId)).FirstOrDefault();
                        }

                        GainReasonSelected = GainReasons.FirstOrDefault();

                        // On this path the title uses the vendor's Name, while the create-new path
                        // uses the CD value.
                        ItemLabel = $"{BaseTextResources.OpportunityTitle} {dataResult?.Name}";

                        // Not awaited: a positive number from the service arrives later and
                        // overwrites the RfcStr value placed in RecordNumFormat above.
                        GetWSReportNum();
                    }
                    else
                    {
                        // The document is not available; DocOpened_doc is asked, with this user's
                        // code, for the message about it, and the first client's MsnMensaje is
                        // shown.
                        DocOpenedDocResult docOpenedDocResult = await CrmManager.DocOpened_doc(Constants.UserProfile.UserCode, itemJSON.CD).ConfigureAwait(false);

                        if (docOpenedDocResult is { no_conexion: false, clientes: { Count: > 0 } })
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // MsnMensaje serves as a format string: the error caption text is
                                // stripped from it and {0} is filled with the CD value.
                                await Application.Current.MainPage.DisplayAlert(
                                    BaseTextResources.Caption_ErrorREST,
                                    string.Format(docOpenedDocResult.clientes.FirstOrDefault().MsnMensaje.Replace(BaseTextResources.Caption_ErrorREST, ""), itemJSON.CD),
                                    BaseTextResources.Accept);
                            });
                        }
                        else
                        {
                            DBLog dBLog = new()
                            {
                                IdUsuario = Constants.UserProfile.UserCode,
                                Modulo = "NewItemViewModel.cs",
                                Titulo = "Retorno de Error comprobación docOpened en Servicio REST",
                                Descripcion = "Existe un error comprobación docOpened en el Servicio REST"
                            };

                            await App.Database.SaveLogAsync(dBLog).ConfigureAwait(false);

                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Application.Current.MainPage.DisplayAlert(BaseTextResources.Caption_ErrorREST, BaseTextResources.Caption_WSErrorREST_UNK, BaseTextResources.Accept);
                            });
                        }

                        // Runs after either outcome of the check above, so the screen never stays
                        // open for an unavailable document.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            IsBusy = false;
                            await Application.Current.MainPage.Navigation.PopAsync();
                        });
                    }
                }
                else   // Create new Record ******************
                {
                    // Create-new path; the JSON is parsed again because the earlier itemJSON is
                    // scoped to the document branch.
                    stringToJSON itemJSON = new StringReader(itemId).stringToJSON();

                    // Only this path publishes the status list to the view.
                    Status = status;

                    // prospecto goes through ToString and must read as an integer: 1 loads from
                    // the customer table, and any other number loads from the prospecting table.
                    int prospect = int.Parse(itemJSON.prospecto.ToString());
                    _clientId = Convert.ToInt32(itemJSON.clientId);
                    _lineId = Convert.ToInt32(itemJSON.lineId);

                    if (prospect == 1)
                    {
                        DBClient dataResult = await App.Database.GetCustomerAsync(_clientId);

                        if (dataResult != null)
                        {
                            ClientMegaId = dataResult.MegaId;
                            ClientName = dataResult.Name;
                            Contact = dataResult.Contact;
                            Email = dataResult.Email;
                            Phone = dataResult.Phone;
                            // Fixed starting values. Volumn is also the family Id filtered below,
                            // and SaleOrder is replaced next from the client's currency when it
                            // has one.
                            Volumn = 14;
                            SaleOrder = 50;
                            SaleTypeSelected = 2;
                            ProductTypeSelected = 2;

                            // Only this customer branch reads the line name; the prospect branch
                            // leaves Line as it was.
                            if (_lineId != 0)
                            {
                                DBLine line = await App.Database.GetCustomerLineAsync(_lineId);

                                if (line != null)
                                {
                                    Line = $"{line.Name}";
                                }
                            }

                            // SaleOrder first takes the currency id itself and keeps it when the
                            // currency row or the USD row is missing. A USD currency gives 2, and
                            // another currency gives 51 when an exchange row to USD passes the
                            // date test, else 2. For example, Currency 7 with no DBCurrency row
                            // gives SaleOrder 7, and a non-USD Currency 7 whose rate started last
                            // week gives 51.
                            if (dataResult is { Currency: > 0 })
                            {
                                SaleOrder = dataResult.Currency;

                                DBCurrency currency = await App.Database.GetCurrencyAsync(dataResult.Currency);

                                if (currency != null)
                                {
                                    if (currency.Prefix == BaseTextResources.Currency_USD)
                                    {
                                        SaleOrder = 2;
                                    }
                                    else
                                    {
                                        DBCurrency usdCurrency = await App.Database.GetCurrency_USDAsync();

                                        if (usdCurrency != null)
                                        {
                                            DBExchangeRate currencyExchange = await App.Database.GetCurrencyExchangeAsync(dataResult.Currency, usdCurrency.Id);

                                            // The test passes when the rate started before today
                                            // or today is on or after EndDate; a rate starting
                                            // today with a later EndDate gives 2.
                                            if (currencyExchange != null && (currencyExchange.StartDate < DateTime.Today || DateTime.Today >= currencyExchange.EndDate))
                                            {
                                                SaleOrder = 51;
                                            }
                                            else
                                            {
                                                SaleOrder = 2;
                                            }
                                        }
                                    }
                                }
                            }

                            // The final SaleOrder is sent as the second argument, so the family
                            // list offered depends on the currency outcome above.
                            var dr = await CrmManager.GetOpportunityProperties("0", SaleOrder.ToString());

                            _familyList = dr.familias;
                            // Only the family whose Id equals Volumn, 14 here, is offered;
                            // selection and weights then follow the same steps as the document
                            // path.
                            Families = new ObservableCollection<DBFamily>(_familyList?.Where(d => d.Id == Volumn) ?? Enumerable.Empty<DBFamily>());

                            FamilySelected = Families.FirstOrDefault();
                            if (_familyList != null)
                            {
                                FamilySelected = _familyList.FirstOrDefault(d => d.Id == Volumn);
                                FamilyWeights = FamilySelected is null ? new ObservableCollection<DBFamilyWeight>() : new ObservableCollection<DBFamilyWeight>(FamilySelected.Weights);
                            }

                            FamilyWeightSelected = FamilyWeights?.FirstOrDefault();

                            // Preselected by the fixed Id 13, or null if the catalog has no such
                            // entry.
                            ClientTypeSelected = ClientTypes.FirstOrDefault(d => d.Id == 13);
                            ProyectSelected = Proyects.FirstOrDefault();

                            string troCloseReasonId = await Settings.DefaultCloseReason;

                            if (!string.IsNullOrEmpty(troCloseReasonId))
                            {
                                CloseStatusSelected = CloseStatuses.Where(c => c.CloseReasonId == int.Parse(troCloseReasonId)).FirstOrDefault();
                            }

                            GainReasonSelected = GainReasons.FirstOrDefault();

                            // Runs after ClientMegaId was set above, since GetWSReportNum sends
                            // that value to the service.
                            GetWSReportNum();
                        }
                        else
                        {
                            // No customer row: the problem is logged, the user is alerted and the
                            // page is popped, but ItemLabel below is still assigned.
                            DBLog dBLog = new()
                            {
                                IdUsuario = Constants.UserProfile.UserCode,
                                Modulo = "NewItemViewModel.cs",
                                Titulo = "DBCustomer dataResult = NULL",
                                Descripcion = "El ClientId " + _clientId + " no retornó un registro DBCustomer dataResult"
                            };

                            await App.Database.SaveLogAsync(dBLog);

                            // Awaited directly here, unlike the other alerts, which are marshalled
                            // through BeginInvokeOnMainThread: the log above is awaited on the UI
                            // thread, so the alert and the pop stay on it.
                            await Application.Current.MainPage.DisplayAlert(BaseTextResources.Caption_ErrorREST, BaseTextResources.Caption_WSErrorREST_UNK, BaseTextResources.Accept);

                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        // Same defaults and currency derivation as the customer branch, but Line
                        // is not loaded here.
                        DBClient dataResult = await App.Database.GetCustomerProspectingAsync(_clientId);

                        if (dataResult != null)
                        {
                            ClientMegaId = dataResult.MegaId;
                            ClientName = dataResult.Name;
                            Contact = dataResult.Contact;
                            Email = dataResult.Email;
                            Phone = dataResult.Phone;
                            SaleOrder = 50;
                            SaleTypeSelected = 2;
                            ProductTypeSelected = 2;
                            Volumn = 14;

                            if (dataResult.Currency > 0)
                            {
                                SaleOrder = dataResult.Currency;

                                DBCurrency currency = await App.Database.GetCurrencyAsync(dataResult.Currency);

                                if (currency != null)
                                {
                                    if (currency.Prefix == BaseTextResources.Currency_USD)
                                    {
                                        SaleOrder = 2;
                                    }
                                    else
                                    {
                                        DBCurrency usdCurrency = await App.Database.GetCurrency_USDAsync();

                                        if (usdCurrency != null)
                                        {
                                            DBExchangeRate currencyExchange = await App.Database.GetCurrencyExchangeAsync(dataResult.Currency, usdCurrency.Id);

                                            if (currencyExchange != null && (currencyExchange.StartDate < DateTime.Today || DateTime.Today >= currencyExchange.EndDate))
                                            {
                                                SaleOrder = 51;
                                            }
                                            else
                                            {
                                                SaleOrder = 2;
                                            }
                                        }
                                    }
                                }
                            }

                            var dr = await CrmManager.GetOpportunityProperties("0", SaleOrder.ToString());
                            _familyList = dr.familias;
                            Families = new ObservableCollection<DBFamily>(_familyList?.Where(d => d.Id == Volumn) ?? Enumerable.Empty<DBFamily>());

                            FamilySelected = Families.FirstOrDefault();
                            if (_familyList != null)
                            {
                                FamilySelected = _familyList.FirstOrDefault(d => d.Id == Volumn);
                                FamilyWeights = FamilySelected is null ? new ObservableCollection<DBFamilyWeight>() : new ObservableCollection<DBFamilyWeight>(FamilySelected.Weights);
                            }

                            FamilyWeightSelected = FamilyWeights?.FirstOrDefault();

                            ClientTypeSelected = ClientTypes.FirstOrDefault(d => d.Id == 13);
                            ProyectSelected = Proyects.FirstOrDefault();

                            string troCloseReasonId = await Settings.DefaultCloseReason;

                            if (!string.IsNullOrEmpty(troCloseReasonId))
                            {
                                CloseStatusSelected = CloseStatuses.Where(c => c.CloseReasonId == int.Parse(troCloseReasonId)).FirstOrDefault();
                            }

                            GainReasonSelected = GainReasons.FirstOrDefault();

                            GetWSReportNum();
                        }
                        else
                        {
                            DBLog dBLog = new()
                            {
                                IdUsuario = Constants.UserProfile.UserCode,
                                Modulo = "NewItemViewModel.cs",
                                Titulo = "DBCustomerProspecting dataResult = NULL",
                                Descripcion = "El ClientId " + _clientId + " no retornó un registro DBCustomerProspecting dataResult"
                            };

                            await App.Database.SaveLogAsync(dBLog);

                            await Application.Current.MainPage.DisplayAlert(BaseTextResources.Caption_ErrorREST, BaseTextResources.Caption_WSErrorREST_UNK, BaseTextResources.Accept);

                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                    }

                    // Reached after either branch, including after a pop for a missing record.
                    ItemLabel = $"{BaseTextResources.OpportunityTitle} {itemJSON.CD}";
                }

                // Calls SetClientId(null), which is a no-op; Shell keeps no query to clear.
                ItemId = null;

                // Receives SaleOrder as it stands here; the document path assigns no SaleOrder, so
                // it keeps its earlier value, which is 0 on a fresh view model.
                CtrlPaymentVisibility(SaleOrder);
            }
        }

        /// <summary>
        /// Exposes the current line id to the base class; 0 means no line.
        /// </summary>
        protected override int ClientLineId => _lineId;

        /// <summary>
        /// Replaces the line from a Param value. The lookup is waited on synchronously with
        /// .Result, so the setter returns only after Line and _lineId are set. Name and Id are read
        /// with no null check, so the lookup must find a line.
        /// </summary>
        private void SetLine(string itemId)
        {
            if (itemId != null)
            {
                DBLine lineFromCE = App.Database.GetCustomerLineAsync(itemId).Result;
                Line = lineFromCE.Name;
                _lineId = lineFromCE.Id;

                // Clearing through the setter calls SetLine(null), which does nothing.
                Param = null;
            }
        }

        /// <summary>
        /// Bound through SaveCommand. Rereads the client, line and person from the local database
        /// by the hidden ids, builds the arguments and calls CrmManager.SaveOpportunity. A
        /// non-empty pTroMessageErr becomes an alert and keeps the user on the page. On success it
        /// saves pending comments, the closing when CloseChange is set, and gain and specify
        /// records as flagged. It then navigates back, marks caches stale and toasts the close
        /// reason. Any exception is logged, alerted and pops the page.
        /// </summary>
        private async void OnSaveClicked(object obj)
        {
            try
            {
                IsBusy = true;
                bool canSave = true;
                // Two-letter language code passed to each save call below.
                string lenguaje = await SystemPreferences.TwoLetterISOLanguageName;

                // Obtener los damos de la Seleccion del Cliente
                DBClient client = await App.Database.GetCustomerAsync(_clientId);
                // With _lineId 0 no lookup is made, and lineId below becomes 0.
                DBLine line = (_lineId is 0 ? null : await App.Database.GetCustomerLineAsync(_lineId));
                DBVendor person = await App.Database.GetPersonAsync(CrmManager.PersonIdFromClient(_clientId));

                // A missing client or person stops the save with log rows only: no alert is shown
                // and the page stays open.
                if (client == null || person == null)
                {
                    if (client == null)
                    {
                        DBLog dBLog = new()
                        {
                            IdUsuario = Constants.UserProfile.UserCode,
                            Modulo = "NewItemViewModel.cs",
                            Titulo = "Redirección Inválida",
                            Descripcion = "El ClientId " + _clientId + " no retornó un registro DBCustomer dataResult en CrmManager.SaveOpportunity()"
                        };

                        _ = await App.Database.SaveLogAsync(dBLog).ConfigureAwait(false);
                    }

                    if (person == null)
                    {
                        DBLog dBLog = new()
                        {
                            IdUsuario = Constants.UserProfile.UserCode,
                            Modulo = "NewItemViewModel.cs",
                            Titulo = "Redirección Inválida",
                            Descripcion = "El ClientId " + _clientId + " no retornó un registro DBPerson dataResult"
                        };

                        _ = await App.Database.SaveLogAsync(dBLog).ConfigureAwait(false);
                    }

                    canSave = false;
                    IsBusy = false;
                }
                else
                {
                    bool isLocal = false;
                    bool isProspect = client.Prospect;
                    string memberId = Constants.UserProfile.UserCode;
                    string supervisorId = Constants.UserProfile.SuperiorCode;
                    int lineId = line?.Id ?? 0;
                    int operationId = person.Id;
                    int clientId = client.Id;

                    // The profile's Division is used when it parses to a non-zero number; text
                    // that does not parse, such as null, or "0" falls back to the client's
                    // DivisionId.
                    _ = int.TryParse(Constants.UserProfile.Division, out int divisionId);

                    if (divisionId == 0)
                    {
                        divisionId = client.DivisionId;
                    }

                    bool userIsAdmin = await CrmManager.UserIsAdmin();

                    // LastAvailableExecution is stamped only for a user who is neither an admin
                    // nor connected.
                    if (!(userIsAdmin || IsConnected))
                    {
                        Settings.LastAvailableExecution = DateTime.Now;
                    }

                    // Obtener los datos del Recordatorio
                    DateTime reminderDate = new();
                    int reminderStatus = -1;
                    int reminderTimeHour = -1;
                    int reminderTimeMin = -1;
                    int reminderId = 0;
                    // The activity name is the user code, a space and the client name, e.g. code
                    // U01 and client Norte give "U01 Norte".
                    string name = $"{Constants.UserProfile.UserCode} {client.Name}";

                    // Description, id and type come from CrmManager.ActivityProperties, while the
                    // task type comes from the person row.
                    DBActivity dataResult = await CrmManager.ActivityProperties();

                    string activity = dataResult.Description;
                    int activityId = dataResult.Id;
                    int activityTypeId = dataResult.TypeId;
                    int activityTypeTaskId = person.Typetask;

                    CloseDateFormat = DateTime.Now.ToString("dd/MM/yyyy");

                    // Read back in the format it was written in, whatever the phone's culture.
                    DateTime.TryParseExact(CloseDateFormat, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime closeDate);
                    _closeDate = closeDate;
                    // RecordNumFormat is read back as an int, e.g. "000057" gives 57; null or
                    // non-numeric text gives 0.
                    int.TryParse(RecordNumFormat, out int recordNum);

                    if (recordNum == 0)
                    {
                        if (CrmManager.OppNumResult != null && !CrmManager.OppNumResult.no_conexion)
                        {
                            // Without a number on screen, the last OppNumResult is padded to six
                            // digits and parsed back, which keeps its value: 57 gives "000057" and
                            // then 57.
                            recordNum = int.Parse(CrmManager.OppNumResult.pTroRecordNr.ToString($"D{RECORD_LENGTH - 3}"));
                        }
                        else
                        {
                            DBLog dBLog = new()
                            {
                                IdUsuario = Constants.UserProfile.UserCode,
                                Modulo = "NewItemViewModel.cs",
                                Titulo = "Redirección Inválida",
                                Descripcion = "El numero de reporte que se intento guardar es 0 y el servicio REST para generar un nuevo numero de reporte no fue exitoso"
                            };

                            await App.Database.SaveLogAsync(dBLog);

                            await Application.Current.MainPage.DisplayAlert(BaseTextResources.Caption_ErrorREST, BaseTextResources.Caption_WSErrorREST_UNK, BaseTextResources.Accept);

                            await Application.Current.MainPage.Navigation.PopAsync();

                            // After the pop, canSave false skips the save, and IsBusy is cleared
                            // below.
                            canSave = false;
                        }
                    }

                    if (canSave)
                    {
                        // Takes the ids, reminder and activity values and a DBSaleWork built from
                        // the current selections; unset pickers become 0, and the gain reason id
                        // can be null.
                        SPResult results = await CrmManager.SaveOpportunity(
                            _localId,

                            divisionId,
                            memberId,
                            supervisorId,
                            clientId,
                            lineId,
                            operationId,
                            isProspect,

                            reminderDate,
                            reminderStatus,
                            reminderTimeHour,
                            reminderTimeMin,
                            reminderId,

                            activityTypeId,
                            activityTypeTaskId,
                            activityId,
                            activity,
                            name,

                            lenguaje,
                            isLocal,
                            userIsAdmin,

                            // The screen's choices, saved with the opportunity.
                            new DBSaleWork
                            {
                                RecordNum = recordNum.ToString(),
                                ClientName = ClientName,
                                Contact = Contact,
                                Email = Email,
                                Phone = Phone,
                                ClientTypeId = ClientTypeSelected?.Id ?? 0,
                                Volumn = Volumn,
                                FamilyId = FamilySelected?.Id ?? 0,
                                ConquestProductName = FamilySelected?.Description,
                                WeightId = FamilyWeightSelected?.Id ?? 0,
                                ProyectId = ProyectSelected?.Id ?? 0,
                                SalesTypeId = SaleTypeSelected,
                                ProductTypeId = ProductTypeSelected,
                                SaleOrder = SaleOrder,
                                GainReasonId = GainReasonSelected?.Id,
                                Specify = Specify
                            });

                        // The dashboard cache is flagged stale as soon as the call returns,
                        // whether or not the service reported an error.
                        Settings.MustUpdateDashboardDataCache = true;
                        string troCloseReasonId = null;
                        string status = results.pTroStatus;

                        if (status == BaseTextResources.OpportunityStatus1)
                        {
                            troCloseReasonId = await Settings.DefaultCloseReason;
                        }
                        else if (status == BaseTextResources.OpportunityStatus2)
                        {
                            troCloseReasonId = await Settings.DefaultLastParticipationReason;
                        }

                        string errorStr = results.pTroMessageErr;
                        bool show_error = false;

                        // Any non-empty error text ends in an alert; the catalog lookup only
                        // chooses the message. A key equal to ERROR_DOUBLEITEM shows
                        // Message_LimitIsReached plus a period. Any other known key, or an unknown
                        // one, shows Message_SomethingWentWrong.
                        if (!string.IsNullOrEmpty(errorStr))
                        {
                            // The local catalog is searched first. When the key is absent, the
                            // in-memory CrmManager.CatalogsResult is searched, fetched from the
                            // service if it is still null.
                            DBCatalog errorName = await App.Database.GetCatalogAsync(errorStr);

                            if (errorName == null)
                            {
                                if (CrmManager.CatalogsResult == null)
                                {
                                    _ = await CrmManager.GetCatalogs().ConfigureAwait(false);
                                }

                                if (CrmManager.CatalogsResult != null)
                                {
                                    // Copied into a new DBCatalog; only its four fields are used.
                                    DBCatalog item = CrmManager.CatalogsResult.ercResultado.Where(c => c.Key == errorStr).FirstOrDefault();

                                    if (item != null)
                                    {
                                        errorName = new DBCatalog
                                        {
                                            CDesCat = item.CDesCat,
                                            Id = item.Id,
                                            Key = item.Key,
                                            Value = item.Value
                                        };
                                    }
                                }
                            }

                            if (errorName != null)
                            {
                                switch (errorName.Key)
                                {
                                    case Constants.ERROR_DOUBLEITEM:
                                        {
                                            errorStr = $"{BaseTextResources.Message_LimitIsReached}.";
                                            show_error = true;
                                            break;
                                        }

                                    default:
                                        {
                                            errorStr = BaseTextResources.Message_SomethingWentWrong;
                                            show_error = true;
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                errorStr = BaseTextResources.Message_SomethingWentWrong;
                                show_error = true;
                            }
                        }

                        // On error the user stays on the page, and no comments, closing, gains or
                        // specify records are saved.
                        if (show_error)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Application.Current.MainPage.DisplayAlert(BaseTextResources.Caption_ErrorREST, errorStr, BaseTextResources.Accept);
                            });
                        }
                        else
                        {
                            if (!(tempComments is null) && (tempComments.Count > 0))
                            {
                                SPResult resultsComt = await CrmManager.SaveComment(clientId, operationId, tempComments, false);
                            }

                            // CloseChange is latched by the CloseStatusSelected setter. A closing
                            // needs a positive record number; without one the user is alerted, the
                            // page is popped and the method returns before navigation and the
                            // cache flags.
                            if (CloseChange)
                            {
                                if (recordNum > 0)
                                {
                                    // The status code argument is the first character of
                                    // pTroStatus turned into a digit, e.g. "3" gives '3' - '0' =
                                    // 3. CloseStatusSelected and GainReasonSelected are
                                    // dereferenced here, so both must be set when CloseChange is
                                    // true.
                                    SPResult resultsClose = await CrmManager.SaveDocumentClosing(
                                        results.pTroLocalID,
                                        divisionId,
                                        memberId,
                                        supervisorId,
                                        activityTypeId,
                                        activityTypeTaskId,
                                        activityId,
                                        activity,
                                        name,
                                        recordNum,

                                        _closeDate,
                                        activityTypeId,
                                        results.pTroStatus[0] - '0',
                                        CloseStatusSelected.Id,
                                        CloseStatusSelected.CloseReasonId,
                                        GainReasonSelected.Id,
                                        Specify,

                                        lineId,
                                        operationId,
                                        clientId,

                                        reminderDate,
                                        reminderStatus,
                                        reminderTimeHour,
                                        reminderTimeMin,
                                        reminderId,
                                        lenguaje,
                                        isLocal,
                                        userIsAdmin);

                                    // The toast then names the reason the user chose rather than a
                                    // default.
                                    troCloseReasonId = CloseStatusSelected.CloseReasonId.ToString();
                                }
                                else
                                {
                                    DBLog dBLog = new()
                                    {
                                        IdUsuario = Constants.UserProfile.UserCode,
                                        Modulo = "NewItemViewModel.cs",
                                        Titulo = "Redirección Inválida",
                                        Descripcion = $"Se desea Guardar el Cierre el folio {recordNum} con Local ID {results.pTroLocalID} que no es válido"
                                    };

                                    await App.Database.SaveLogAsync(dBLog);

                                    await Application.Current.MainPage.DisplayAlert(BaseTextResources.Caption_ErrorREST, BaseTextResources.Caption_WSErrorREST_UNK, BaseTextResources.Accept);

                                    await Application.Current.MainPage.Navigation.PopAsync();

                                    return;
                                }
                            }
                            else if (results.pTroStatus != BaseTextResources.OpportunityStatus1)
                            {
                                // No close change, but the service returned a status other than
                                // the first, so the reason still comes from the current selection.
                                troCloseReasonId = CloseStatusSelected.CloseReasonId.ToString();
                            }
                            else
                            {
                                troCloseReasonId = await Settings.DefaultCloseReason;
                            }

                            // Gains are saved only with a close change and when the chosen status
                            // has Gains set. AddGains is copied from that status in
                            // CloseStatus_SelectedIndexChanged, and SP_m resets it to false.
                            if (CloseChange && AddGains)
                            {
                                SPResult spResultgains = await CrmManager.SaveOperationGain(results.pTroLocalID, recordNum, divisionId, memberId, supervisorId, clientId, operationId, 0, 0);
                            }

                            // AddSpecify is true only for the two evaluation reasons set in
                            // CloseStatus_SelectedIndexChanged, and even then an empty Specify
                            // sends nothing.
                            if (AddSpecify && !string.IsNullOrEmpty(Specify))
                            {
                                SPResult spResultSpecify = await CrmManager.SaveOperationSpecify(results.pTroLocalID, recordNum, divisionId, memberId, supervisorId, clientId, operationId, 0, 0);
                            }

                            // Navigation back happens before the cache flags and the toast. After
                            // ConfigureAwait(false) the following lines may run off the UI thread,
                            // hence InvokeOnMainThreadAsync for the toast.
                            await Shell.Current.GoToAsync("..").ConfigureAwait(false);

                            Settings.MustUpdateOpportunitiesDataCache = true;
                            Settings.MustUpdateDashboardDataCache = true;

                            // No toast for a null, empty or "0" reason; otherwise it shows the
                            // name from CrmManager.CloseReasonName, or "N/A" when that returns
                            // null.
                            if (!(string.IsNullOrEmpty(troCloseReasonId) || troCloseReasonId == "0"))
                            {
                                string label = CrmManager.CloseReasonName(troCloseReasonId);
                                _ = Device.InvokeOnMainThreadAsync(() => Plugins.Toast.Make($"{BaseTextResources.Message_OperationClosed} ({label ?? "N/A"})").Show());
                            }
                        }
                    }

                    // Reached by every path of this else branch except the early return after a
                    // failed closing.
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the save flow ends here: it is logged, the user is alerted and
                // the page is popped.
                DBLog dBLog = new()
                {
                    IdUsuario = Constants.UserProfile.UserCode,
                    Modulo = "NewItemViewModel.cs",
                    Titulo = "ERROR en Task OnSaveClicked()",
                    Descripcion = "Excepcion " + ex.Message
                };

                await App.Database.SaveLogAsync(dBLog);

                await Application.Current.MainPage.DisplayAlert(BaseTextResources.Caption_ErrorREST, BaseTextResources.Caption_WSErrorREST_UNK, BaseTextResources.Accept);

                await Application.Current.MainPage.Navigation.PopAsync();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Passes the current record number as ReportNum; a null RecordNumFormat interpolates as an
        /// empty value.
        /// </summary>
        private async void OnCommentClicked(object obj)
        {
            // Navega a la página para agregar un comentario.
            await Shell.Current.GoToAsync($"{nameof(NewCommentPage)}?{nameof(NewCommentViewModel.ReportNum)}={RecordNumFormat}");
        }

        private async void OnSearchClientClicked(object obj)
        {
            // Opens the client list with Source set to Opportunity in the query.
            await Shell.Current.GoToAsync($"{nameof(ClientListPage)}?{nameof(ClientListViewModel.Source)}=Opportunity");
        }

        private async void OnSearchLineClicked(object obj)
        {
            // Lists the current client's lines; before a client is loaded, _clientId is 0.
            await Shell.Current.GoToAsync($"{nameof(ClientLineListPage)}?{nameof(ClientLineListViewModel.ClientId)}={_clientId}");
        }

        #region Public Fields
        public List<string> Status
        {
            get => status;
            set => SetValue(ref status, value);
        }
        public List<DBClientType> ClientTypes
        {
            get => _clientTypes;
            private set => SetValue(ref _clientTypes, value);
        }
        public ObservableCollection<DBFamily> Families
        {
            get => _families;
            private set => SetValue(ref _families, value);
        }
        public ObservableCollection<DBFamilyWeight> FamilyWeights
        {
            get => _familyWeights;
            private set => SetValue(ref _familyWeights, value);
        }
        public List<DBProyect> Proyects
        {
            get => _proyects;
            private set => SetValue(ref _proyects, value);
        }
        public List<DBCloseStatus> CloseStatuses
        {
            get => _closeStatuses;
            private set => SetValue(ref _closeStatuses, value);
        }
        public List<DBGainReason> GainReasons
        {
            get => _gainReasons;
            private set => SetValue(ref _gainReasons, value);
        }

        // MAIN Section
        public string ClientMegaId
        {
            get => _clientMegaId;
            set => SetValue(ref _clientMegaId, value);
        }
        public string ClientName
        {
            get => _clientName;
            set => SetValue(ref _clientName, value);
        }
        public string Email
        {
            get => _email;
            set => SetValue(ref _email, value);
        }
        public string Contact
        {
            get => _contact;
            set => SetValue(ref _contact, value);
        }
        public string Phone
        {
            get => _phone;
            set => SetValue(ref _phone, value);
        }
        public string Line
        {
            get => _line;
            set => SetValue(ref _line, value);
        }
        /// <summary>
        /// Holds the six-digit number from GetWSReportNum, or the vendor's RfcStr on the document
        /// path until that call answers; OnSaveClicked and OnCommentClicked read it.
        /// </summary>
        public string RecordNumFormat
        {
            get => _recordNumFormat;
            set => SetValue(ref _recordNumFormat, value);
        }
        public string Created
        {
            get => _created;
            set => SetValue(ref _created, value);
        }
        /// <summary>
        /// Also the family Id filter in SetClientId, and saved as DBSaleWork.Volumn.
        /// </summary>
        public int Volumn
        {
            get => _volumn;
            set => SetValue(ref _volumn, value);
        }
        public DBFamily FamilySelected
        {
            get => _familySelected;
            set => SetValue(ref _familySelected, value);
        }
        public DBFamilyWeight FamilyWeightSelected
        {
            get => _familyWeightSelected;
            set => SetValue(ref _familyWeightSelected, value);
        }
        public DBClientType ClientTypeSelected
        {
            get => _clientTypeSelected;
            set => SetValue(ref _clientTypeSelected, value);
        }
        public DBProyect ProyectSelected
        {
            get => _proyectSelected;
            set => SetValue(ref _proyectSelected, value);
        }
        public string Specify
        {
            get => _specify;
            set => SetValue(ref _specify, value);
        }
        public string CloseDateFormat
        {
            get => _closeDateFormat;
            set => SetValue(ref _closeDateFormat, value);
        }

        // SUCCESS Section
        public void CloseStatus_SelectedIndexChanged(object sender, EventArgs e, ScrollView scrollElem)
        {
            // Handler for the close-status picker, given the scroll view to move. The chosen item
            // is read straight from ItemsSource by SelectedIndex, so a cleared picker (index -1),
            // a null source or a sender that is not a Picker changes nothing.
            if (sender is Xamarin.Forms.View view)
            {
                if (view is Picker picker)
                {
                    if (picker.ItemsSource != null && picker.SelectedIndex >= 0)
                    {
                        DBCloseStatus selectedItem = (DBCloseStatus)picker.ItemsSource[picker.SelectedIndex];

                        // The two evaluation reasons turn AddSpecify on and any other reason turns
                        // it off; OnSaveClicked saves the specify record only when it is on.
                        switch (selectedItem.CloseReasonId)
                        {
                            case Constants.ReasonEvaluation:
                            case Constants.ReasonEvalClosed:
                                {
                                    AddSpecify = true;
                                    break;
                                }

                            default:
                                {
                                    AddSpecify = false;
                                    break;
                                }
                        }

                        // OnSaveClicked combines this flag with CloseChange to decide on
                        // SaveOperationGain.
                        AddGains = selectedItem.Gains;

                        // ScrollToAsync is not awaited, so the scroll animates after the handler
                        // returns.
                        if (scrollElem != null)
                        {
                            if (view is Editor)
                            {
                                scrollElem.ScrollToAsync(view, ScrollToPosition.Center, true);
                            }
                            else
                            {
                                scrollElem.ScrollToAsync(view, ScrollToPosition.End, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null assignments are ignored, so clearing the picker keeps the last status. CloseChange
        /// latches true the first time a non-null status with a different Id replaces an existing
        /// one, and it is never reset here: null to A leaves false, A to B sets true, and B back to
        /// A stays true. On a fresh view model the default from SetClientId replaces null, so it
        /// does not count as a change.
        /// </summary>
        public DBCloseStatus CloseStatusSelected
        {
            get => _closeStatusSelected;
            set
            {
                if (value != null)
                {
                    CloseChange = CloseChange || (_closeStatusSelected != null && value.Id != _closeStatusSelected.Id);
                    SetValue(ref _closeStatusSelected, value);
                }
            }
        }
        public DBGainReason GainReasonSelected
        {
            get => _gainReasonSelected;
            set => SetValue(ref _gainReasonSelected, value);
        }
        /// <summary>
        /// Derived in SetClientId from the client's currency, sent to GetOpportunityProperties and
        /// CtrlPaymentVisibility, and saved in DBSaleWork.
        /// </summary>
        public int SaleOrder
        {
            get => _saleOrder;
            set => SetValue(ref _saleOrder, value);
        }
        public int SaleTypeSelected
        {
            get => _saleTypeSelected;
            set => SetValue(ref _saleTypeSelected, value);
        }
        public int ProductTypeSelected
        {
            get => _productTypeSelected;
            set => SetValue(ref _productTypeSelected, value);
        }
        public bool AddSpecify
        {
            get => _addSpecify;
            set => SetValue(ref _addSpecify, value);
        }
        public bool CloseChange
        {
            get => _closeChange;
            set => SetValue(ref _closeChange, value);
        }
        public bool AddGains
        {
            get => _addGains;
            set => SetValue(ref _addGains, value);
        }
        #endregion

        /// <summary>
        /// Hands two navigation callbacks to the inherited CheckClientLineButtonAvailability, which
        /// decides which one runs. parameterPage opens the line editor with IsFromOpportunity=True
        /// (a bool interpolates as "True") and the given ItemId. searchPage opens the line list
        /// with no query.
        /// </summary>
        private async void OnAddLineClicked()
        {
            try
            {
                Task parameterPage(string param) =>
                                    Shell.Current.GoToAsync($"{nameof(ClientLinePage)}?IsFromOpportunity={true}&{nameof(ClientLineViewModel.ItemId)}={param}");

                Task searchPage() =>
                                    Shell.Current.GoToAsync(nameof(ClientLineListPage));

                await CheckClientLineButtonAvailability(parameterPage, searchPage);
            }
            catch (Exception)
            {
                // Failures from either navigation are logged under NewItemPage.xaml.cs. The user
                // gets a toast when there is no main page to alert on, and an alert otherwise.
                var log = new DBLog()
                {
                    IdUsuario = Constants.UserProfile.UserCode,
                    Modulo = "NewItemPage.xaml.cs",
                    Titulo = "Error al Agregar Línea",
                    Descripcion = BaseTextResources.Message_SomethingWentWrong
                };

                _ = await App.Database.SaveLogAsync(log);

                if (Application.Current is null || Application.Current.MainPage is null)
                {
                    _ = Device.InvokeOnMainThreadAsync(() => Plugins.Toast.Make(BaseTextResources.Message_SomethingWentWrong).Show());
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(BaseTextResources.Caption_ErrorOccurred, BaseTextResources.Message_SomethingWentWrong, BaseTextResources.Accept);
                }
            }

        }

    }

}
