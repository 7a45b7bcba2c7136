
/*
 * Code-behind for the client wallet list: it owns one ClientWalletViewModel as binding context and
 * forwards appearance and item taps to that view model's commands.
 */
using CRM.Controls;
using CRM.Models;
using CRM.ViewModels;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientWalletPage : ContentPage
    {
        readonly ClientWalletViewModel viewModel;

        /// <summary>
        /// The client wallet list; it loads when it appears.
        /// </summary>
        public ClientWalletPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new ClientWalletViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.LoadItemsCommand.Execute(null);
        }

        void Wallet_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped row object itself, not its index, is passed as the command parameter.
            viewModel.ItemTapped.Execute(e.Item);
        }
    }
}
