using CRM.Models;
using CRM.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// The stored clients to pick one from; the pick goes back with its code (ClientCode).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientLookupPage : ContentPage
    {
        public ClientLookupPage()
        {
            InitializeComponent();
            clients.ItemsSource = new DataStore().GetCatalog<DBClient>();
        }

        async void OnClientTapped(object sender, ItemTappedEventArgs e)
        {
            await Shell.Current.GoToAsync($"..?ClientCode={((DBClient)e.Item).SelvinixId}");
        }
    }
}
