using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseItemPage : ContentPage
    {
        readonly CloseItemViewModel viewModel;

        /// <summary>
        /// The closing of the sale named by ItemId; picking a client builds it.
        /// </summary>
        public CloseItemPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new CloseItemViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.OnAppearing();
        }
    }
}
