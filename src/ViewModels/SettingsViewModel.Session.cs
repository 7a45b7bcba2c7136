using CRM.Models;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    public partial class SettingsViewModel
    {
        void LoadItemId(string value)
        {
            itemId = value;
        }

        /// <summary>
        /// Ends the session: the signed-in user is forgotten and the login screen shows.
        /// </summary>
        void ClearAPI()
        {
            Settings.Clear();
            Shell.Current.GoToAsync("//login");
        }
    }
}
