using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromoDetailPage : ContentPage
    {
        public PromoDetailPage()
        {
            InitializeComponent();
            BindingContext = new PromoDetailViewModel();
        }

        /// <summary>
        /// Whether the promotion is to be loaded again.
        /// </summary>
        public bool LoadAgain { get; set; }
    }
}
