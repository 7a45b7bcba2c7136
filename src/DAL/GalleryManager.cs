using System.Threading.Tasks;
using CRM.Models;
using CRM.Services;

namespace CRM.Dal
{
    /// <summary>
    /// The images of the CRM service's gallery.
    /// </summary>
    public static class GalleryManager
    {
        /// <summary>
        /// The image under the key (e.g. "PRO203"); null when the gallery has none.
        /// </summary>
        public static Task<byte[]> ImageFromWSGallery(string key)
        {
            return WebService.GetGalleryImage(Settings.UserName, Settings.UserPass, key);
        }
    }
}
