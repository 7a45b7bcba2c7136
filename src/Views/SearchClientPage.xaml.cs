/*
 * Binds the client search screen to a new SearchClientViewModel and runs its LoadItemsCommand
 * every time the page appears.
 */
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchClientPage : ContentPage
    {
        readonly SearchClientViewModel viewModel;

        public SearchClientPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SearchClientViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // There is no CanExecute check, so the command runs on every appearance, including
            // returns from pages opened on top.
            viewModel.LoadItemsCommand.Execute(null);
        }
    }
}
