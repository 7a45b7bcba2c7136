using CRM.Views;
using Xamarin.Forms;

namespace CRM
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            Routing.RegisterRoute(nameof(EditClientPage), typeof(EditClientPage));
            Routing.RegisterRoute(nameof(EditLinePage), typeof(EditLinePage));
            Routing.RegisterRoute(nameof(PromoDetailPage), typeof(PromoDetailPage));
        }
    }
}
