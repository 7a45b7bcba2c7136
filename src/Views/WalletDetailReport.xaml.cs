using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// One row of the wallet report, opened from it with the row, tab, region and market.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalletDetailReport : ContentPage
    {
        readonly WalletDetailReportViewModel viewModel;

        public WalletDetailReport()
        {
            InitializeComponent();
            BindingContext = viewModel = new WalletDetailReportViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.LoadData();
        }
    }
}
