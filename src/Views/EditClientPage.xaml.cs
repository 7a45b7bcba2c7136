/*
 * Builds the client edit screen and binds it to a fresh EditClientViewModel, so each page instance
 * has its own state.
 */
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditClientPage : ContentPage
    {
        public EditClientPage()
        {
            InitializeComponent();
            BindingContext = new EditClientViewModel();
        }
    }
}
