using Xamarin.Essentials;

namespace CRM.Services
{
    public static class ConnectionState
    {
        /// <summary>
        /// Whether the phone is on the internet.
        /// </summary>
        public static bool CheckConnection()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
    }
}
