/*
 * Binds the client list screen to a new ClientListViewModel and hands each tapped row to that view
 * model as a DBClient.
 */
using CRM.Models;
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientListPage : ContentPage
    {
        readonly ClientListViewModel viewModel;

        public ClientListPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new ClientListViewModel();
        }

        void OnClientTapped(object sender, ItemTappedEventArgs e)
        {
            // The list's items must be DBClient; the hard cast throws on any other item type.
            viewModel.OnClientSelected((DBClient)e.Item);
        }
    }
}
