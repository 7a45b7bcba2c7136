/*
 * Builds the client line screen and binds it to a fresh ClientLineViewModel, so each page instance
 * has its own state.
 */
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientLinePage : ContentPage
    {
        public ClientLinePage()
        {
            InitializeComponent();
            BindingContext = new ClientLineViewModel();
        }
    }
}
