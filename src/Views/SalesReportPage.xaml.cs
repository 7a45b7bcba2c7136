/*
 * Builds the report's view model with the page's client, vendor and region chart views and gives
 * it four tab labels. The segment control and the vendor, region and market pickers report changes
 * back to the view model.
 */
using System;
using System.Collections.Generic;
using CRM.Models;
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// The summary report (SalesReportViewModel), opened from the report filter: goal against
    /// sales by client, vendor, region and market.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesReportPage : ContentPage
    {
        readonly SalesReportViewModel viewModel;

        public SalesReportPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SalesReportViewModel(chartClientView, chartVendorView, chartRegionView);
            // Tabs is assigned after the binding context is set, with one label per view: CLIENT,
            // VENDOR, REGION and MARKET.
            viewModel.Tabs = new List<string> { "CLIENT", "VENDOR", "REGION", "MARKET" };
        }

        /// <summary>
        /// The segment change goes to the view model unchanged, with its sender and event
        /// arguments.
        /// </summary>
        void Segment_ItemChanged(object sender, SelectedItemChangedEventArgs e) => viewModel.Segment_ItemChanged(sender, e);

        /// <summary>
        /// A picker with no selection, or with an item that is not a DBVendor, gives a null
        /// VendorName rather than throwing.
        /// </summary>
        void Vendor_SelectedIndexChanged(object sender, EventArgs e) => viewModel.VendorName = (((Picker)sender).SelectedItem as DBVendor)?.Name;

        /// <summary>
        /// Same rule for regions: no selection or a non-DBRegion item gives a null RegionName.
        /// </summary>
        void Region_SelectedIndexChanged(object sender, EventArgs e) => viewModel.RegionName = (((Picker)sender).SelectedItem as DBRegion)?.Name;

        /// <summary>
        /// Same rule for markets: no selection or a non-DBMarket item gives a null MarketName.
        /// </summary>
        void Market_SelectedIndexChanged(object sender, EventArgs e) => viewModel.MarketName = (((Picker)sender).SelectedItem as DBMarket)?.Name;
    }
}
