using CRM.ViewModels;
using Xamarin.CommunityToolkit.UI.Views;

namespace CRM.Views
{
    /// <summary>
    /// The wallet report's filter popup: one choice per region or market.
    /// </summary>
    public partial class FilterPopupPage : Popup
    {
        public FilterPopupPage(FilterPopupViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
