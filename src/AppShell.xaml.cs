using CRM.Views;
using Xamarin.Forms;

namespace CRM
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            Routing.RegisterRoute(nameof(DetailPage), typeof(DetailPage));
            Routing.RegisterRoute(nameof(RequestPage), typeof(RequestPage));
            Routing.RegisterRoute(nameof(CloseItemPage), typeof(CloseItemPage));
            Routing.RegisterRoute("RESUMEREPORTPAGE", typeof(SalesReportPage));
            Routing.RegisterRoute("SALESWORKREPORTPAGE", typeof(SalesWorkReportPage));
            Routing.RegisterRoute("SALESWALLETREPORTPAGE", typeof(WalletByRegionPage));
            Routing.RegisterRoute(nameof(SalesWorkDetailPage), typeof(SalesWorkDetailPage));
        }
    }
}
