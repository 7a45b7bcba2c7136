/*
 * Binds the home screen to a new HomeViewModel and runs its load command each time the page
 * appears.
 */
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        readonly HomeViewModel viewModel;

        public HomePage()
        {
            InitializeComponent();
            BindingContext = viewModel = new HomeViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The load is skipped whenever the command's CanExecute returns false, so appearing
            // never forces a load the view model has turned off.
            if (viewModel.LoadDataCommand.CanExecute(null))
                viewModel.LoadDataCommand.Execute(null);
        }
    }
}
