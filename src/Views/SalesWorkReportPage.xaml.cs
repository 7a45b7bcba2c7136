using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// The page of the sales work report (SalesWorkReportViewModel), opened from the report filter; issue 13 gives it its view model and views.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesWorkReportPage : ContentPage
    {
        public SalesWorkReportPage()
        {
            InitializeComponent();
        }
    }
}
