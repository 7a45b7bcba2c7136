using System;
using System.Collections.Generic;
using CRM.Helpers;
using CRM.Models;
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// The sales work report (SalesWorkReportViewModel), opened from the report filter: prospects,
    /// quotes and not interested by vendor, region and market, a year a tab.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesWorkReportPage : ContentPage
    {
        readonly SalesWorkReportViewModel viewModel;

        public SalesWorkReportPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SalesWorkReportViewModel(chartVendorView, chartRegionView, chartMarketView);
            viewModel.Tabs = new List<string> { WalletOptions.MinYear().ToString(), (WalletOptions.MinYear() + 1).ToString() };
        }

        void Segment_ItemChanged(object sender, SelectedItemChangedEventArgs e) => viewModel.Segment_ItemChanged(sender, e);

        void Vendor_SelectedIndexChanged(object sender, EventArgs e) => viewModel.VendorName = (((Picker)sender).SelectedItem as DBVendor)?.Name;

        void Region_SelectedIndexChanged(object sender, EventArgs e) => viewModel.RegionName = (((Picker)sender).SelectedItem as DBRegion)?.Name;
    }
}
