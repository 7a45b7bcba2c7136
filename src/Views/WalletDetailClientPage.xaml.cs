using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// One client's wallet, opened from the client wallet list with the client's id.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalletDetailClientPage : ContentPage
    {
        public WalletDetailClientPage()
        {
            InitializeComponent();
            BindingContext = new WalletDetailClientViewModel();
        }
    }
}
