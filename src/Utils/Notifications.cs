using CRM.Services;
using Xamarin.Forms;

namespace CRM.Utils
{
    public static class Notifications
    {
        /// <summary>
        /// A short message to the user (the phone's toast).
        /// </summary>
        public static void Success(string message)
        {
            DependencyService.Get<IMessage>()?.ShortAlert(message);
        }
    }
}
