/*
 * Creates the wallet report filter popup; the first constructor binds the view model, and the
 * second only loads the layout without using its tab, region or market arguments.
 */
using CRM.Models;
using CRM.ViewModels;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.UI.Views;

namespace CRM.Views
{
    public partial class ReportFilterWalletPage : Popup
    {
        public ReportFilterWalletPage(ReportFilterWalletViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        public ReportFilterWalletPage(string tab, List<DBRegion> regions, List<DBMarket> markets)
        {
            InitializeComponent();
        }
    }
}
