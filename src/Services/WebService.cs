/*
 * Wraps a remote CRM web service in static calls. Each read method does the same steps in order:
 * get a control value from AccessManager.GetControl, join it with the user's credentials and
 * endpoint parameters, pass that text through Helpers.ClassHelper.Base64Encode, append it after
 * '?' to MAIN_URL plus an endpoint name, send a GET, and turn the JSON into a private wrapper
 * whose lista array comes back as a list. The two Update methods build nested dictionaries from
 * model objects, POST them as a JSON body and read back a list of per-item results.
 * AuthenticateAsync runs Authenticate on a thread-pool thread, and Authenticate blocks on
 * GetUserInformation. Calls share no state except the lazily set AuthenticateM delegate: every
 * request creates and disposes its own HttpClient and reads the base address again.
 */
using CRM.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace CRM.Services
{
    public partial class WebService
    {
        /// <summary>
        /// Fallback host that MAIN_URL uses when CRM_SERVICE_URL is not set; MAIN_URL reads this
        /// constant directly.
        /// </summary>
        private const string _hostname = "apps.sales-portal.example";
        /// <summary>
        /// Only sets the starting value of PortNumber; the address built by MAIN_URL has no port of
        /// its own, so the scheme's default port applies.
        /// </summary>
        private const int _portNumber = 80;

        /// <summary>
        /// The service's address, over HTTPS since every query carries the user's credentials; the
        /// setting CRM_SERVICE_URL (e.g. http://127.0.0.1:5080) replaces the host part.
        /// </summary>
        private static string MAIN_URL => (Environment.GetEnvironmentVariable("CRM_SERVICE_URL") ?? HttpsProtocol + _hostname) + "/crmws/CRMService.svc/";

        /// <summary>
        /// Scheme prefix that is joined with _hostname when no override is set; it is get-only, so
        /// it stays fixed for the life of the process.
        /// </summary>
        public static string HttpsProtocol { get; } = "https://";

        /// <summary>
        /// Starts equal to _hostname and has a private setter; MAIN_URL reads the constant, so
        /// changing this property does not change the request address.
        /// </summary>
        public static string Hostname { get; private set; } = _hostname;

        /// <summary>
        /// Exposes the port constant through a private setter; MAIN_URL does not read it when it
        /// builds addresses.
        /// </summary>
        public static int PortNumber { get; private set; } = _portNumber;

        /// <summary>
        /// Every member of the class is static, so an instance holds no state and this constructor
        /// does nothing.
        /// </summary>
        public WebService()
        {
        
        }

        /// <summary>
        /// The delegate AuthenticateAsync invokes. It is null until the first call, then points at
        /// Authenticate and is reused for the rest of the process.
        /// </summary>
        private static Func<string, string, WSUser> AuthenticateM;
        /// <summary>
        /// Starts authentication without blocking the caller and returns at once. The result
        /// reaches callback on a thread-pool thread, not on the calling thread, so a caller that
        /// updates a UI has to switch threads itself. The callback gets null for rejected
        /// credentials or an unreachable service, as Authenticate decides.
        /// </summary>
        public static void AuthenticateAsync(string username, string password, Action<WSUser> callback = null)
        {
            // Assigned on first use; callers that race here all store the same method, so the code
            // that runs is the same either way.
            if (AuthenticateM == null)
            {
                AuthenticateM = Authenticate;
            }
            // Because of the null-conditional call, a null callback means the argument is never
            // evaluated and no request is sent. An exception that Authenticate does not catch
            // faults the Task, but the Task is discarded, so the callback is never called and the
            // caller hears nothing.
            Task.Run(() => callback?.Invoke(AuthenticateM(username, password)));
        }

        /// <summary>
        /// The user's own information from the service, or null when the user or the password is
        /// wrong or the service cannot be reached.
        /// </summary>
        private static WSUser Authenticate(string username, string password)
        {
            // Only HttpRequestException and TaskCanceledException become null; HttpClient raises
            // TaskCanceledException on a timeout. A JSON error, or a response with no lista, still
            // throws out of this method.
            try
            {
                // Waits synchronously for the request, which is why AuthenticateAsync wraps this
                // in Task.Run. The service may return several users; this keeps the first whose
                // Username equals the login name ignoring case, so login 'abc' matches 'ABC'. It
                // returns null when nothing matches or the list is empty.
                return GetUserInformation(username, password).GetAwaiter().GetResult()
                    .FirstOrDefault(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // Also covers a non-success HTTP status, because GetStringAsync turns one into
                // HttpRequestException.
                return null;
            }
        }

        #region Types

        /// <summary>
        /// Fetches client types. Like every read method here, it has to await GetControl first
        /// because that value goes into the query; only then is the URL built and a single GET
        /// sent. A non-success HTTP status makes GetStringAsync throw HttpRequestException, which
        /// reaches the caller unchanged.
        /// </summary>
        public static async Task<List<WSClientType>> GetTypes(string user, string password)
        {
            // Composite format string in which {0} is replaced by the whole encoded parameter
            // text, not by a single value.
            const string urlF = "GetTypeClients?{0}";

            // A new control value is requested on every call; nothing here stores it between
            // requests.
            string control = await CRM.Services.AccessManager.GetControl(user, password);

            // Parameters are joined in a fixed order and end with a trailing '&'. The values are
            // inserted as given and the origen value is sent exactly as written; the joined text
            // is then encoded as one block.
            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "A2"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            // A new client and handler are created for each call and disposed at the end of the
            // block, so no connection is kept for the next request.
            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                // Json.NET matches the response's lista member to the wrapper field by name. An
                // empty body or the text 'null' gives a null result, and the next line then throws
                // NullReferenceException.
                TypesResult typesResult = Newtonsoft.Json.JsonConvert.DeserializeObject<TypesResult>(content);

                // A missing lista makes ToList throw ArgumentNullException; an empty array gives
                // an empty list.
                return typesResult.lista.ToList();
            }
        }

        /// <summary>
        /// Private shape of the GetTypeClients answer, used only for deserialization; resultado is
        /// filled from the JSON too, but only lista reaches the caller.
        /// </summary>
        class TypesResult
        {
            public string resultado;

            public WSClientType[] lista;
        }

        #endregion

        #region Clients

        /// <summary>
        /// Fetches client data. id defaults to an empty string, and that empty value is still sent
        /// as an id parameter rather than left out.
        /// </summary>
        public async static Task<List<WSClient>> GetClients(string user, string password, string id = "")
        {
            const string urlF = "DatosClientes?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            // Here id comes before origen; the parameters reach the encoder in exactly the order
            // written.
            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&id=" + id
                + "&origen=" + "P1"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                // Same null rules as GetTypes: an empty body, or a body without lista, throws
                // instead of returning an empty list.
                WSClientsResult resultObj = JsonConvert.DeserializeObject<WSClientsResult>(content);

                return resultObj.lista.ToList();
            }
        }

        /// <summary>
        /// Wrapper for the DatosClientes answer; only lista is mapped.
        /// </summary>
        class WSClientsResult
        {
            public WSClient[] lista;
        }

        #endregion

        #region CloseStatus

        /// <summary>
        /// Fetches close statuses. This method creates HttpClient without passing a handler, so
        /// HttpClient builds its own default one; the request is the same as in the methods that
        /// pass new HttpClientHandler().
        /// </summary>
        public static async Task<List<WSCloseStatus>> GetCloseStatus(string user, string password)
        {
            const string urlF = "GetStatusCerre?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient())
            {
                var content = await client.GetStringAsync(url);

                // The non-generic DeserializeObject returns object, so the cast is needed; a null
                // result passes the cast and then fails when lista is read.
                CloseStatusResult ws = (CloseStatusResult)JsonConvert.DeserializeObject(content, typeof(CloseStatusResult));

                return ws.lista.ToList();
            }
        }

        /// <summary>
        /// Wrapper for the GetStatusCerre answer.
        /// </summary>
        class CloseStatusResult
        {
            public WSCloseStatus[] lista;
        }

        #endregion

        #region Comments

        /// <summary>
        /// Fetches comments for several records in a single request. No origen parameter is sent to
        /// this endpoint.
        /// </summary>
        public static async Task<List<WSComment>> GetComments(List<string> recordNums, string user, string password)
        {
            const string urlF = "GetComments?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            // Record numbers are joined with commas, so ["101","205"] becomes records=101,205. An
            // empty list sends an empty value, and a null list makes string.Join throw
            // ArgumentNullException before any request is made.
            string rns = string.Join(",", recordNums);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&records=" + rns
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                // GetAsync does not throw on a non-success status, so an error body is read and
                // deserialized like a normal answer; a body that is not the expected JSON makes
                // Json.NET throw.
                var response = await client.GetAsync(url);
                var content = await response.Content.ReadAsStringAsync();

                // A body without lista leaves the field null, and ToList then throws
                // ArgumentNullException.
                GetCommentResult comments = (GetCommentResult)JsonConvert.DeserializeObject(content, typeof(GetCommentResult));

                return comments.lista.ToList();
            }
        }

        class GetCommentResult
        {
            public WSComment[] lista;
        }

        #endregion

        #region Contacts

        /// <summary>
        /// Fetches contacts using only usr, pass and control; apart from GetComments, this is the
        /// only read method here that sends no origen.
        /// </summary>
        public static async Task<List<WSContact>> GetContacts(string user, string password)
        {
            const string urlF = "GetContactosC?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                ContactsResult result = JsonConvert.DeserializeObject<ContactsResult>(content);

                return result.lista.ToList();
            }
        }

        class ContactsResult
        {
            public WSContact[] lista;
        }

        #endregion

        #region Family

        /// <summary>
        /// Fetches product families with origen A; the answer is unwrapped the same way as the
        /// other lists.
        /// </summary>
        public static async Task<List<WSFamily>> GetFamilias(string user, string password)
        {
            const string urlF = "GetFamilias?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "A"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                // An empty or 'null' body leaves result null, and reading lista then throws
                // NullReferenceException.
                GetFamily result = JsonConvert.DeserializeObject<GetFamily>(content);

                return result.lista.ToList();
            }
        }

        class GetFamily
        {
            public WSFamily[] lista;
        }

        #endregion

        #region FamilyWeight

        /// <summary>
        /// Fetches family weights with origen P, using a client that builds its own default
        /// handler.
        /// </summary>
        public static async Task<List<WSFamilyWeight>> GetFamilyWeights(string user, string password)
        {
            const string urlF = "GetFamiliaPeso?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient())
            {
                var content = await client.GetStringAsync(url);

                GetFamilyWeight ws = (GetFamilyWeight)JsonConvert.DeserializeObject(content, typeof(GetFamilyWeight));

                // ToList with an explicit type argument is the same call as plain ToList().
                return ws.lista.ToList<WSFamilyWeight>();
            }
        }

        class GetFamilyWeight
        {
            public WSFamilyWeight[] lista;
        }

        #endregion

        #region GainReason

        /// <summary>
        /// Fetches gain reasons; the parameters are the same as in GetFamilyWeights, and only the
        /// endpoint name differs.
        /// </summary>
        public static async Task<List<WSGainReason>> GetGainReasons(string user, string password)
        {
            const string urlF = "GetRazonGan?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient())
            {
                var content = await client.GetStringAsync(url);

                GetGainReason ws = JsonConvert.DeserializeObject<GetGainReason>(content);

                return ws.lista.ToList<WSGainReason>();
            }
        }

        class GetGainReason
        {
            public WSGainReason[] lista;
        }

        #endregion

        #region Line

        /// <summary>
        /// Fetches lines with the same credential-and-origen query as the other P endpoints.
        /// </summary>
        public static async Task<List<WSLine>> GetLines(string user, string password)
        {
            const string urlF = "GetLinea?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient())
            {
                var content = await client.GetStringAsync(url);

                GetLine ws = JsonConvert.DeserializeObject<GetLine>(content);

                return ws.lista.ToList<WSLine>();
            }
        }

        class GetLine
        {
            public WSLine[] lista;
        }

        #endregion

        #region Market

        /// <summary>
        /// Fetches markets; the Id values from these results are what GetSalesYearRegions and
        /// GetSalesWorkYearsByMarket take as marketId.
        /// </summary>
        public static async Task<List<WSMarket>> GetMarkets(string user, string password)
        {
            const string urlF = "GetMercado?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                GetMarket ws = JsonConvert.DeserializeObject<GetMarket>(content);

                return ws.lista.ToList<WSMarket>();
            }
        }

        class GetMarket
        {
            public WSMarket[] lista;
        }

        #endregion

        #region Projects

        /// <summary>
        /// Fetches projects. The result type is WSProyect, spelled as it stands in the model.
        /// </summary>
        public static async Task<List<WSProyect>> GetProjects(string user, string password)
        {
            const string urlF = "GetProyecto?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                GetProject result = JsonConvert.DeserializeObject<GetProject>(content);

                return result.lista.ToList();
            }
        }

        class GetProject
        {
            public WSProyect[] lista;
        }

        #endregion

        #region Promotions

        /// <summary>
        /// Fetches promotions, sending origen A3.
        /// </summary>
        public static async Task<List<WSPromotion>> GetPromotions(string user, string password)
        {
            const string urlF = "GetPromociones?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "A3"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                WSPromotionResult result = JsonConvert.DeserializeObject<WSPromotionResult>(content);

                return result.lista.ToList();
            }
        }

        class WSPromotionResult
        {
            public WSPromotion[] lista;
        }

        #endregion

        #region Regions

        /// <summary>
        /// Fetches regions; a region id from here is the kind of value GetSalesYearVendors and the
        /// first GetSalesWorkYears overload send as idRegion.
        /// </summary>
        public static async Task<List<WSRegion>> GetRegions(string user, string password)
        {
            const string urlF = "GetRegiones?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                GetRegion ws = JsonConvert.DeserializeObject<GetRegion>(content);

                return ws.lista.ToList();
            }
        }

        class GetRegion
        {
            public WSRegion[] lista;
        }

        #endregion

        #region ProxyControl

        /// <summary>
        /// Asks the service for amount control strings in one call and returns the lista array as
        /// it comes.
        /// </summary>
        public static async Task<List<string>> GetProxyControl(string user, string password, int amount)
        {
            const string urlF = "GetProxyControl?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            // amount is written as a plain decimal number, so 5 gives numeroControl=5; the value
            // is not checked, so zero or a negative number is sent unchanged.
            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&numeroControl=" + amount
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                // As in GetComments, the status code is not checked before the body is
                // deserialized.
                var response = await client.GetAsync(url);
                var content = await response.Content.ReadAsStringAsync();

                GetProxyControlResult ws = JsonConvert.DeserializeObject<GetProxyControlResult>(content);

                return ws.lista.ToList();
            }
        }

        class GetProxyControlResult
        {
            public string[] lista;
        }

        #endregion

        #region SaleWork

        /// <summary>
        /// Fetches sale works with origen P6; UpdateSaleWorks later sends objects of the same type
        /// back.
        /// </summary>
        public static async Task<List<WSSaleWork>> GetSaleWorks(string user, string password)
        {
            const string urlF = "GetTrabajos?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P6"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                WSSaleWorkResult result = JsonConvert.DeserializeObject<WSSaleWorkResult>(content);

                return result.lista.ToList();
            }
        }

        class WSSaleWorkResult
        {
            public WSSaleWork[] lista;
        }

        #endregion

        #region SalesWorkYear

        /// <summary>
        /// Three methods call the GetTrabajoVentasAnio endpoint and differ only in the filter: this
        /// one adds idRegion, the next adds no filter, and GetSalesWorkYearsByMarket adds
        /// idMercado. year and month are written as plain integers, so month 7 gives mes=7 with no
        /// leading zero.
        /// </summary>
        public static async Task<List<WSSalesWorkYear>> GetSalesWorkYears(string user, string password, int year, int month, string regionId)
        {
            const string urlF = "GetTrabajoVentasAnio?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P6"
                + "&anio=" + year
                + "&mes=" + month
                + "&idRegion=" + regionId
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                WSSalesWorkYearResult result = JsonConvert.DeserializeObject<WSSalesWorkYearResult>(content);

                return result.lista.ToList();
            }
        }

        /// <summary>
        /// Same request as the overload above, without the region filter.
        /// </summary>
        public static async Task<List<WSSalesWorkYear>> GetSalesWorkYears(string user, string password, int year, int month)
        {
            const string urlF = "GetTrabajoVentasAnio?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P6"
                + "&anio=" + year
                + "&mes=" + month
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                WSSalesWorkYearResult result = JsonConvert.DeserializeObject<WSSalesWorkYearResult>(content);

                return result.lista.ToList();
            }
        }

        /// <summary>
        /// Same request with a market filter sent as idMercado instead of a region.
        /// </summary>
        public static async Task<List<WSSalesWorkYear>> GetSalesWorkYearsByMarket(string user, string password, int year, int month, string marketId)
        {
            const string urlF = "GetTrabajoVentasAnio?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P6"
                + "&anio=" + year
                + "&mes=" + month
                + "&idMercado=" + marketId
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                WSSalesWorkYearResult result = JsonConvert.DeserializeObject<WSSalesWorkYearResult>(content);

                return result.lista.ToList();
            }
        }

        /// <summary>
        /// One wrapper serves all three GetTrabajoVentasAnio methods, because they share the answer
        /// shape.
        /// </summary>
        class WSSalesWorkYearResult
        {
            public WSSalesWorkYear[] lista;
        }

        #endregion

        #region SalesYearClient

        /// <summary>
        /// Fetches per-client yearly sales for one seller; vendedorId is sent as idVendedor. The
        /// endpoint name is used exactly as written.
        /// </summary>
        public static async Task<List<WSSalesYearClient>> GetSalesYearClients(string user, string password, int year, int month, string vendedorId)
        {
            const string urlF = "GetVentasAniokCliente?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&anio=" + year
                + "&mes=" + month
                + "&idVendedor=" + vendedorId
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                WSSalesYearClientResult result = JsonConvert.DeserializeObject<WSSalesYearClientResult>(content);

                return result.lista.ToList();
            }
        }

        class WSSalesYearClientResult
        {
            public WSSalesYearClient[] lista;
        }

        #endregion

        #region SalesYearMarket

        /// <summary>
        /// Yearly sales per market for a given month, sending origen P2 and no id filter.
        /// </summary>
        public static async Task<List<WSSalesYearMarket>> GetSalesYearMarkets(string user, string password, int year, int month)
        {
            const string urlF = "GetVentasAnioMercado?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P2"
                + "&anio=" + year
                + "&mes=" + month
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                WSSalesYearMarketResult result = JsonConvert.DeserializeObject<WSSalesYearMarketResult>(content);

                return result.lista.ToList();
            }
        }

        class WSSalesYearMarketResult
        {
            public WSSalesYearMarket[] lista;
        }

        #endregion

        #region SalesYearRegion

        /// <summary>
        /// Yearly sales per region within a market; marketId is sent as idMercado.
        /// </summary>
        public static async Task<List<WSSalesYearRegion>> GetSalesYearRegions(string user, string password, int year, int month, string marketId)
        {
            const string urlF = "GetVentasAnioRegion?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&anio=" + year
                + "&mes=" + month
                + "&idMercado=" + marketId
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                WSSalesYearRegionResult result = JsonConvert.DeserializeObject<WSSalesYearRegionResult>(content);

                return result.lista.ToList();
            }
        }

        class WSSalesYearRegionResult
        {
            public WSSalesYearRegion[] lista;
        }

        #endregion

        #region SalesYearVendor

        /// <summary>
        /// Yearly sales per seller within a region; regionId is sent as idRegion.
        /// </summary>
        public static async Task<List<WSSalesYearVendor>> GetSalesYearVendors(string user, string password, int year, int month, string regionId)
        {
            const string urlF = "GetVentasAnioVendedor?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&anio=" + year
                + "&mes=" + month
                + "&idRegion=" + regionId
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                WSSalesYearVendorResult result = JsonConvert.DeserializeObject<WSSalesYearVendorResult>(content);

                return result.lista.ToList();
            }
        }

        class WSSalesYearVendorResult
        {
            public WSSalesYearVendor[] lista;
        }

        #endregion

        #region VendorSales

        /// <summary>
        /// Returns the whole deserialized answer instead of unwrapping a lista array, so an empty
        /// or 'null' body gives the caller null rather than an exception.
        /// </summary>
        public static async Task<WSVendorSale> GetVendorSale(string user, string password, int year, int month)
        {
            const string urlF = "GetVentasPendientes?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&anio=" + year
                + "&mes=" + month
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient())
            {
                var content = await client.GetStringAsync(url);

                return JsonConvert.DeserializeObject<WSVendorSale>(content);
            }
        }

        #endregion

        #region Users

        /// <summary>
        /// Fetches the user's own records with origen P191. Authenticate calls this through a
        /// blocking wait and turns only network failures and cancellations into null.
        /// </summary>
        public static async Task<List<WSUser>> GetUserInformation(string user, string password)
        {
            const string urlF = "GetInformacionUsuario?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P191"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                GetUserResult result = JsonConvert.DeserializeObject<GetUserResult>(content);

                // The list can hold several users; Authenticate chooses among them by Username.
                return result.lista.ToList();
            }
        }

        class GetUserResult
        {
            public WSUser[] lista;
        }

        #endregion

        #region Wallet

        /// <summary>
        /// Fetches the seller's wallet entries using the usual credential query with origen P.
        /// </summary>
        public static async Task<List<WSWallet>> GetWallets(string user, string password)
        {
            const string urlF = "GetCarteraVendedor?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                GetWalletResult result = JsonConvert.DeserializeObject<GetWalletResult>(content);

                return result.lista.ToList();
            }
        }

        class GetWalletResult
        {
            public WSWallet[] lista;
        }

        #endregion

        #region Updates
        /// <summary>
        /// Sends edited comments back in one POST. The query string carries the credentials and
        /// control value as the GET methods do, and the JSON body repeats the user name and carries
        /// the password. The body is an envelope whose lista holds one object per comment, each
        /// with its own nested list of entries.
        /// </summary>
        public static async Task<List<CommentUpdateResult>> UpdateComments(List<WSComment> com, string user, string password)
        {
            const string urlF = "UpdateComments?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient())
            {
                // actualizar el status

                Dictionary<string, object> crmc = new Dictionary<string, object>();
                // Fixed envelope values sent with every batch, passed exactly as written.
                crmc["Actualizado"] = 0;
                crmc["Status"] = 1;
                crmc["Usuario"] = user;
                // The password is encoded on its own here, while the query string already holds it
                // inside the encoded parameter block.
                crmc["password"] = Helpers.ClassHelper.Base64Encode(password);

                // Sized from com.Count and filled by index, so an empty com sends an empty lista
                // and a null com throws NullReferenceException here.
                Dictionary<string, object>[] lista = new Dictionary<string, object>[com.Count];
                // The array goes into the envelope before it is filled; because arrays are
                // references, the entries assigned later are what gets serialized.
                crmc["lista"] = lista;
                for (int i = 0; i < lista.Length; i++)
                {
                    Dictionary<string, object> workingWsc = new Dictionary<string, object>();
                    // These key strings are what the service receives, so renaming a model
                    // property must not change them.
                    workingWsc["Cliente"] = com[i].first;
                    workingWsc["ConsecutivoCom"] = com[i].consecutiveCom;
                    workingWsc["Consecutivo"] = com[i].consecutiveItemNumber;
                    workingWsc["EsResumen"] = com[i].isRecord;
                    workingWsc["FechaActualiza"] = com[i].dateRegistry;
                    workingWsc["Linea"] = com[i].movement;

                    // A comment whose list is null throws NullReferenceException here, and the
                    // whole batch stops before the POST.
                    Dictionary<string, object>[] subLista = new Dictionary<string, object>[com[i].list.Count];
                    workingWsc["Lista"] = subLista;
                    for (int j = 0; j < com[i].list.Count; j++)
                    {
                        Dictionary<string, object> auxWsc = new Dictionary<string, object>();
                        auxWsc["Cliente"] = com[i].list[j].first;
                        auxWsc["ConsecutivoCom"] = com[i].list[j].consecutiveCom;
                        auxWsc["Consecutivo"] = com[i].list[j].consecutiveItemNumber;
                        auxWsc["Linea"] = com[i].list[j].movement;
                        auxWsc["Comentario"] = com[i].list[j].comment;
                        auxWsc["Fecha"] = com[i].list[j].date;
                        // The time text becomes a count of minutes stored under the key Page, so
                        // '9:30' becomes 570. Text that textToMinutes cannot parse throws
                        // FormatException, and nothing is sent.
                        auxWsc["Page"] = textToMinutes(com[i].list[j].time);
                        auxWsc["EmailCliente"] = com[i].list[j].email;
                        auxWsc["FechaActualiza"] = com[i].list[j].dateRegistry;
                        subLista[j] = auxWsc;
                    }

                    lista[i] = workingWsc;
                }

                // Dictionaries serialize as JSON objects keyed by these strings, and the nested
                // arrays as JSON arrays.
                string json = JsonConvert.SerializeObject(crmc);

                // The POST is the only network call after GetControl; its status code is not
                // checked before the body is read.
                var response = await client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
                var content = await response.Content.ReadAsStringAsync();

                // The answer is expected to be a bare JSON array of results, unlike the lista
                // wrapper of the GET endpoints; an empty body gives null.
                return JsonConvert.DeserializeObject<List<CommentUpdateResult>>(content);
            }
        }

        /// <summary>
        /// Converts the text to minutes.
        /// Note: this method (at least right now) will
        /// support the following formats: 
        /// -- HH:mm
        /// -- hh:mm xm
        /// -- h:mm xm
        /// </summary>
        /// <returns>The to minutes.</returns>
        /// <param name="timeText">Time text.</param>
        private static int textToMinutes(string timeText) {
            String[] arrayWorkTimeText;
            int minutes;

            // Without a colon, the whole text must be a plain integer count of minutes, so '90'
            // gives 90. A null text throws NullReferenceException at this check.
            if (timeText.Contains(":"))
            {

                int firstHalfMinutes;
                int secondHalfMinutes;

                // Splits at every colon but reads only parts 0 and 1, so '10:30:15' is read as
                // '10' and '30' and gives 630.
                arrayWorkTimeText = timeText.Split(':');

                // Hours become minutes first, so '14' gives 840; a non-numeric hour throws
                // FormatException.
                firstHalfMinutes = int.Parse(arrayWorkTimeText[0]) * 60;

                // An AM or PM anywhere after the colon, in any letter case, switches to 12-hour
                // handling.
                if (arrayWorkTimeText[1].ToUpper().Contains("AM") || arrayWorkTimeText[1].ToUpper().Contains("PM"))
                {
                    // 12:xx am is the first hour and 12:xx pm the hour after noon
                    firstHalfMinutes = firstHalfMinutes % (60 * 12);
                    // Minutes come from the first two characters, so both 12-hour forms need two
                    // minute digits: '9:05 pm' gives 5, and '9:5pm' tries to parse '5p' and throws
                    // FormatException.
                    secondHalfMinutes = int.Parse(arrayWorkTimeText[1].Substring(0, 2));
                }
                else
                {
                    // The minute part must be a plain integer and its range is not checked, so
                    // '10:75' gives 600 + 75 = 675.
                    secondHalfMinutes = int.Parse(arrayWorkTimeText[1]);
                }

                // For example, '2:30 PM' gives 120 % 720 = 120, plus 720 = 840, plus 30 = 870.
                // '12:15 PM' gives 0 + 720 + 15 = 735, and '12:15 AM' gives 0 + 15 = 15.
                if (arrayWorkTimeText[1].ToUpper().Contains("PM"))
                {
                    firstHalfMinutes = firstHalfMinutes + (60 * 12);
                }

                minutes = firstHalfMinutes + secondHalfMinutes;
            }
            else
            {
                // Parsing follows the current culture's integer rules; text that is not a number
                // throws FormatException.
                minutes = Int32.Parse(timeText);
            }

            return minutes;
        }

        /// <summary>
        /// Sends edited sale works back using the same envelope, encoding and POST steps as
        /// UpdateComments; each WSSaleWork becomes one flat dictionary of its fields, with no
        /// nested list.
        /// </summary>
        public static async Task<List<SaleWorkUpdateResult>> UpdateSaleWorks(List<WSSaleWork> sws, string user, string password)
        {
            const string urlF = "UpdateTrabajoVentas?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient())
            {
                // actualizar el status

                Dictionary<string, object> crmws1 = new Dictionary<string, object>();
                // The same fixed envelope values as in UpdateComments; the password again appears
                // both in the encoded query and here in the body.
                crmws1["Actualizado"] = 0;
                crmws1["Status"] = 1;
                crmws1["Usuario"] = user;
                crmws1["password"] = Helpers.ClassHelper.Base64Encode(password);

                // One entry per sale work, in the same order; an empty sws sends an empty lista
                // and a null sws throws NullReferenceException.
                Dictionary<string, object>[] lista = new Dictionary<string, object>[sws.Count];
                crmws1["lista"] = lista;
                for (int i = 0; i < lista.Length; i++)
                {
                    Dictionary<string, object> c = new Dictionary<string, object>();
                    // Month keys from Ene to Dic are copied one to one from the matching month
                    // fields of the model.
                    c["Apr"] = sws[i].apr;
                    c["Ago"] = sws[i].ago;
                    c["CodigoProyecto"] = sws[i].codProject;
                    c["Conteo"] = sws[i].count;
                    c["Consecutivo"] = sws[i].consecutive;
                    c["Cliente"] = sws[i].client;
                    c["Contacto"] = sws[i].contact;
                    c["CorreoCliente"] = sws[i].clientMail;
                    c["CorreoVendedor"] = sws[i].agentMail;
                    c["Creacion"] = sws[i].createDate;
                    c["CreadoPor"] = sws[i].createBy;
                    c["DestinoVenta"] = sws[i].saleDestiny;
                    c["DetalleObservacion"] = sws[i].noteDetail;
                    c["Dic"] = sws[i].dec;
                    c["Direccion"] = sws[i].address;
                    // This key contains a non-ASCII letter, and it reaches the service intact
                    // because the body is sent as UTF-8.
                    c["DiseñoProyecto"] = sws[i].projectDesign;
                    c["Distribuidor"] = sws[i].dist;
                    c["Ene"] = sws[i].ene;
                    c["ESFinal"] = sws[i].esFinal;
                    c["Fac"] = sws[i].fac;
                    c["Feb"] = sws[i].feb;
                    c["Fecha"] = sws[i].date;
                    c["Fecha1"] = sws[i].date1;
                    c["FechaCalc"] = sws[i].saleDate;
                    c["FechaCierre"] = sws[i].closeDate;
                    c["Jul"] = sws[i].jul;
                    c["Jun"] = sws[i].jun;
                    c["LedControl"] = sws[i].ledControl;
                    c["Linea"] = sws[i].line;
                    c["MaterialTubo"] = sws[i].materialPipe;
                    c["Mar"] = sws[i].mar;
                    // Keys do not always follow the property names: MarketCode comes from
                    // sClientType, OrigenVenta from saleOrigin and OrigenVentaGan from origin.
                    // Keep these pairs as they are when editing.
                    c["MarketCode"] = sws[i].sClientType;
                    c["May"] = sws[i].may;
                    c["Nombre"] = sws[i].name;
                    c["NombreBanco"] = sws[i].bank;
                    c["NombreProyecto"] = sws[i].projectName;
                    c["NombreProyectoAlt"] = sws[i].projectNameAlt;
                    c["Nov"] = sws[i].nov;
                    c["Oct"] = sws[i].oct;
                    c["OrigenVenta"] = sws[i].saleOrigin;
                    c["OrigenVentaGan"] = sws[i].origin;
                    c["Ouser"] = sws[i].ouser;
                    c["PasoLlama"] = sws[i].stepCall;
                    c["Phone"] = sws[i].phone;
                    c["Porcentaje"] = sws[i].percentage;
                    c["Presupuesto"] = sws[i].budget;
                    c["Probabilidad"] = sws[i].probability;
                    c["PromoCodigo"] = sws[i].promoCode;
                    c["PromoNombre"] = sws[i].promoName;
                    c["PromoUtilizada"] = sws[i].promoUsed;
                    c["Razonperdido"] = sws[i].lostReason;
                    c["RegionCodigo"] = sws[i].regionCode;
                    c["RegionNombre"] = sws[i].regionName;
                    c["RepresentanteVendedor"] = sws[i].representative;
                    c["Sep"] = sws[i].sep;
                    c["SerialMalla"] = sws[i].screenSerial;
                    c["SupervisorVendedor"] = sws[i].supervisor;
                    c["Total"] = sws[i].total;
                    c["VendedorCodigo"] = sws[i].agentCode;
                    c["VendedorNombre"] = sws[i].agentName;

                    lista[i] = c;
                }

                // Serialized once after every entry is filled; the dictionary keys become the JSON
                // property names exactly as written above.
                string json = JsonConvert.SerializeObject(crmws1);

                // The status code is not checked, so an error body goes straight to the
                // deserializer below.
                var response = await client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
                var content = await response.Content.ReadAsStringAsync();

                // Expects a bare JSON array of SaleWorkUpdateResult; an empty body gives null, and
                // a body that is not the expected JSON throws.
                return JsonConvert.DeserializeObject<List<SaleWorkUpdateResult>>(content);
            }
        }

        #endregion
    }
}
