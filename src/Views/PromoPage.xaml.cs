/*
 * Binds the promotions screen to a new PromoViewModel and runs its LoadItemsCommand every time the
 * page appears.
 */
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromoPage : ContentPage
    {
        readonly PromoViewModel viewModel;

        public PromoPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new PromoViewModel();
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
