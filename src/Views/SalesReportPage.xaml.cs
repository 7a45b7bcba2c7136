using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// The page of the summary report (SalesReportViewModel), opened from the report filter; issue 12 gives it its view model and views.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesReportPage : ContentPage
    {
        public SalesReportPage()
        {
            InitializeComponent();
        }
    }
}
