
/*
 * Binds the close-sales page to a CloseSaleViewModel: the parameterless constructor creates a
 * fresh one, while the other uses the caller's instance so its state carries over.
 */
using CRM.Models;
using CRM.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseSalesPage : ContentPage
    {
        public CloseSalesPage()
        {
            InitializeComponent();
            BindingContext = new CloseSaleViewModel();
        }

        public CloseSalesPage(CloseSaleViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
