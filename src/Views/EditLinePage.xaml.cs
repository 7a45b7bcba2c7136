/*
 * Builds the line edit screen and binds it to a fresh EditLineViewModel, so each page instance has
 * its own state.
 */
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditLinePage : ContentPage
    {
        public EditLinePage()
        {
            InitializeComponent();
            BindingContext = new EditLineViewModel();
        }
    }
}
