/*
 * Binds the sales work screen to a new SalesWorkViewModel and calls its OnAppearing every time the
 * page appears.
 */
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesWorkPage : ContentPage
    {
        readonly SalesWorkViewModel viewModel;

        public SalesWorkPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SalesWorkViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs after the base call on each appearance, so the view model refreshes whenever
            // the page returns to view.
            viewModel.OnAppearing();
        }
    }
}
