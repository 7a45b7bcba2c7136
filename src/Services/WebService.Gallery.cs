/*
 * Fetches one image from the service's gallery by its key. The query has the same shape as the
 * other web service calls, with clave carrying the key and origin "A3"; it is encoded and sent
 * after MAIN_URL. The Imagen bytes of the first entry in the reply's lista are returned.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CRM.Services
{
    public partial class WebService
    {
        #region Gallery

        /// <summary>
        /// The gallery's image under the key (e.g. "PRO203"); null when there is none.
        /// </summary>
        public static async Task<byte[]> GetGalleryImage(string user, string password, string key)
        {
            const string urlF = "GetGaleria?{0}";

            string control = await CRM.Services.AccessManager.GetControl(user, password);

            string query = Helpers.ClassHelper.Base64Encode("usr=" + user + "&pass=" + password
                + "&clave=" + key
                + "&origen=" + "A3"
                + "&control=" + control
                + "&");

            string url = MAIN_URL + string.Format(urlF, query);

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler()))
            {
                var content = await client.GetStringAsync(url);

                GalleryResult result = JsonConvert.DeserializeObject<GalleryResult>(content);

                // An empty lista gives null, as FirstOrDefault finds no entry; Json.NET reads
                // Imagen from a Base64 string in the JSON.
                return result.lista.FirstOrDefault()?.Imagen;
            }
        }

        class GalleryResult
        {
            public GalleryImage[] lista;
        }

        class GalleryImage
        {
            public byte[] Imagen;
        }

        #endregion
    }
}
