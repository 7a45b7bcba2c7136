/*
 * Binds the line search screen to a new SearchLineViewModel and runs its LoadItemsCommand every
 * time the page appears.
 */
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchLinePage : ContentPage
    {
        readonly SearchLineViewModel viewModel;

        public SearchLinePage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SearchLineViewModel();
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
