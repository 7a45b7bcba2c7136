using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// The detail of a sales-work report row (SalesWorkRptDetailViewModel): its prospects and quotes.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesWorkDetailPage : ContentPage
    {
        readonly SalesWorkRptDetailViewModel viewModel;

        public SalesWorkDetailPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SalesWorkRptDetailViewModel();
        }

        void Segment_ItemChanged(object sender, SelectedItemChangedEventArgs e) => viewModel.Segment_ItemChanged(sender, e);
    }
}
