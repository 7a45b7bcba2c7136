/*
 * Registers route names when the shell is built, so Shell navigation can open these pages by
 * string. InitializeComponent runs first to load the shell's XAML before any route is added.
 */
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
            // This route is the lowercased type name, "commentspage", so navigation to the
            // comments page must use that string.
            Routing.RegisterRoute(nameof(CommentsPage).ToLower(), typeof(CommentsPage));
            Routing.RegisterRoute(nameof(CloseSalesPage), typeof(CloseSalesPage));
            Routing.RegisterRoute(nameof(ClientListPage), typeof(ClientListPage));
            Routing.RegisterRoute(nameof(ClientLineListPage), typeof(ClientLineListPage));
            Routing.RegisterRoute(nameof(ClientLinePage), typeof(ClientLinePage));
            Routing.RegisterRoute(nameof(NewCommentPage), typeof(NewCommentPage));
            // The three report pages are registered under fixed uppercase names that differ from
            // their type names, so callers must use these strings.
            Routing.RegisterRoute("RESUMEREPORTPAGE", typeof(SalesReportPage));
            Routing.RegisterRoute("SALESWORKREPORTPAGE", typeof(SalesWorkReportPage));
            Routing.RegisterRoute("SALESWALLETREPORTPAGE", typeof(WalletByRegionPage));
            Routing.RegisterRoute(nameof(EditClientPage), typeof(EditClientPage));
            Routing.RegisterRoute(nameof(EditLinePage), typeof(EditLinePage));
            Routing.RegisterRoute(nameof(PromoDetailPage), typeof(PromoDetailPage));
            Routing.RegisterRoute(nameof(SalesWorkDetailPage), typeof(SalesWorkDetailPage));
        }
    }
}
