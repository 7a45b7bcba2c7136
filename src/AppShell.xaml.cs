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
        }
    }
}
