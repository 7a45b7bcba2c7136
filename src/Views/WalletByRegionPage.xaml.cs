using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// The wallet by region report, opened from the wallet report filter with its Filter.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalletByRegionPage : ContentPage
    {
        readonly WalletByRegionViewModel viewModel;

        public WalletByRegionPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new WalletByRegionViewModel(chartRegionView);
        }

        void Tabs_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            viewModel.Segment_ItemChanged(sender, e);
        }
    }
}
