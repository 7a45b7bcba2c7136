/*
 * Fetches the catalog list from the CRM service. The user, password, origin "P" and a control
 * value go as one query passed through ClassHelper.Base64Encode and placed after MAIN_URL; the
 * JSON reply is read into GetCatalogResult, and its lista array comes back as a list.
 */
using CRM.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Services
{
    public partial class WebService
    {
        #region Catalogs

        public static async Task<List<WSCatalog>> GetCatalogs(string user, string password)
        {
            const string urlF = "GetCatalogos?{0}";

            // The control is the request's UTC time, so each call takes a new one.
            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&origen=" + "P"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                GetCatalogResult result = JsonConvert.DeserializeObject<GetCatalogResult>(content);

                return result.lista.ToList();
            }
        }

        /// <summary>
        /// Json.NET fills lista by its field name; the reply's other fields are not read.
        /// </summary>
        class GetCatalogResult
        {
            public WSCatalog[] lista;
        }

        #endregion
    }
}
