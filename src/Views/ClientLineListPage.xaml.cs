/*
 * Binds the client line list screen to a new ClientLineListViewModel and hands each tapped row to
 * that view model as a DBLine.
 */
using CRM.Models;
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientLineListPage : ContentPage
    {
        readonly ClientLineListViewModel viewModel;

        public ClientLineListPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new ClientLineListViewModel();
        }

        void OnLineTapped(object sender, ItemTappedEventArgs e)
        {
            // The list's items must be DBLine; the hard cast throws on any other item type.
            viewModel.OnLineSelected((DBLine)e.Item);
        }
    }
}
