using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchLinePage : ContentPage
    {
        public SearchLinePage()
        {
            InitializeComponent();
            BindingContext = new SearchLineViewModel();
        }
    }
}
