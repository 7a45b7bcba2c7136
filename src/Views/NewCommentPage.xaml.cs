/*
 * Builds the new comment screen and binds it to a fresh NewCommentViewModel, so each page instance
 * has its own state.
 */
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewCommentPage : ContentPage
    {
        public NewCommentPage()
        {
            InitializeComponent();
            BindingContext = new NewCommentViewModel();
        }
    }
}
