using CRM.DAL;
using CRM.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With the last-data-update marker at 0 (Settings' Update sets it), the user's data is
        /// downloaded again; a good download sets the marker. The time of the last good download
        /// is shown.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Preferences.Get(Settings.LocalOnlyKeyLastDataUpdate, 0) == 0)
                await Backgrounder.GetRemoteDataAsync(Settings.UserName);
            lastUpdate.Text = Settings.LastUpdate.ToString("dd/MM/yyyy HH:mm:ss");
        }
    }
}
