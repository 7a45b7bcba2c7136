using System.IO;
using CRM.Services;
using Xamarin.Essentials;

namespace CRM.Models
{
    /// <summary>
    /// The signed-in user's configuration, from the session kept in Settings.
    /// </summary>
    public static class GeneralConfigurations
    {
        public static int UserId => Settings.UserId;

        public static int RegionId => Settings.UserRegionId;

        /// <summary>
        /// The user's role code, e.g. "AG" a vendor, "AD" an administrator.
        /// </summary>
        public static string UserType => Settings.UserRoleId;

        /// <summary>
        /// The host of the CRM service.
        /// </summary>
        public static string APIURL => WebService.Hostname;

        /// <summary>
        /// The folder of the promotions' images, in the app's data folder.
        /// </summary>
        public static string PromotionImagePath() => Path.Combine(FileSystem.AppDataDirectory, "promotions");
    }
}
