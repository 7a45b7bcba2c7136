using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// The page of the wallet by region report (WalletByRegionViewModel), opened from the report filter; issue 14 gives it its view model and views.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalletByRegionPage : ContentPage
    {
        public WalletByRegionPage()
        {
            InitializeComponent();
        }
    }
}
