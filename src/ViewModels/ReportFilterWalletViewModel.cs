/*
 * Drives the wallet report filter. It offers only region and market pickers and always shows both.
 * The constructor drops unnamed entries, sorts by name and preselects the first region and market.
 * Applying the filter always uses the current month and year with no vendor, closes the modal and
 * opens SALESWALLETREPORTPAGE.
 */
using CRM.Models;
using CRM.Resx;
using CRM.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    public class ReportFilterWalletViewModel : BaseViewModel
    {
        private ReportFilterWalletPage Page;
        private string currentTab;

        private ObservableCollection<DBRegion> _regions;
        private ObservableCollection<DBMarket> _markets;
        private DBRegion _selectedRegion;
        private DBMarket _selectedMarket;
        private bool _regionsVisible;
        private bool _marketsVisible;
        private string _rptTitle;

        public Command ApplyFilterCommand { get; }

        /// <summary>
        /// Sets the same shell background and light theme as the general report filter before
        /// loading the pickers.
        /// </summary>
        public ReportFilterWalletViewModel(ReportFilterWalletPage Page, string tab, List<DBRegion> regions, List<DBMarket> markets)
        {
            ((Shell)Application.Current.MainPage).BackgroundColor = Color.FromHex("#B0D56A");
            Xamarin.Forms.Application.Current.UserAppTheme = OSAppTheme.Light;
            this.Page = Page;
            this.currentTab = tab;

            // The summary title is set only for the WALLETPAGE tab; otherwise RptTitle stays null.
            if (tab == "WALLETPAGE")
                this.RptTitle = AppResources.Reports_ReportSummary;

            this.Regions = new ObservableCollection<DBRegion>(regions.Where(v => string.IsNullOrEmpty(v.Name) == false)
                                                                     .OrderBy(v => v.Name));

            this.Markets = new ObservableCollection<DBMarket>(markets.Where(v => string.IsNullOrEmpty(v.Description) == false)
                                                                     .OrderBy(v => v.Description));

            // FirstOrDefault yields null for an empty list, which becomes an empty id in the
            // filter.
            this.SelectedRegion = this._regions.FirstOrDefault();
            this.SelectedMarket = this._markets.FirstOrDefault();
            this.SetVisibleElements();

            ApplyFilterCommand = new Command(() => ExecuteFilterCommand());
            Title = "Wallet";
        }

        /// <summary>
        /// Unlike the general filter, there is no month, year or vendor choice here: those values
        /// are fixed or empty.
        /// </summary>
        private async void ExecuteFilterCommand()
        {
            VendorReportFilter vendorReportFilter = new VendorReportFilter();
            vendorReportFilter.Month = DateTime.Now.Month;
            vendorReportFilter.Year = DateTime.Now.Year;
            vendorReportFilter.VendorId = "";
            vendorReportFilter.RegionId = this._selectedRegion == null ? "" : this._selectedRegion.RegionID;
            vendorReportFilter.MarketId = this._selectedMarket == null ? "" : this._selectedMarket.MarketID;
            // SubmissionId comes from the selected market and is empty when no market is chosen.
            vendorReportFilter.SubmissionId = this._selectedMarket == null ? "" : this._selectedMarket.SubmissionID;


            // Pops the modal before navigating, so the report is pushed onto the underlying Shell
            // stack.
            await Application.Current.MainPage.Navigation.PopModalAsync();
            await Shell.Current.GoToAsync("SALESWALLETREPORTPAGE", new Dictionary<string, object>{
                                                                    { "Filter", vendorReportFilter }
                                                                });
        }
        /// <summary>
        /// Both pickers are shown regardless of how many regions or markets exist.
        /// </summary>
        private void SetVisibleElements()
        {
            this.RegionsVisible = true;
            this.MarketsVisible = true;
        }
        public bool RegionsVisible { get => _regionsVisible; set => SetProperty(ref _regionsVisible, value); }
        public bool MarketsVisible { get => _marketsVisible; set => SetProperty(ref _marketsVisible, value); }
        public ObservableCollection<DBRegion> Regions { get => _regions; set => SetProperty(ref _regions, value); }
        public ObservableCollection<DBMarket> Markets { get => _markets; set => SetProperty(ref _markets, value); }
        public string RptTitle { get => _rptTitle; set => SetProperty(ref _rptTitle, value); }
        public DBRegion SelectedRegion { get => _selectedRegion; set => SetProperty(ref _selectedRegion, value); }
        public DBMarket SelectedMarket { get => _selectedMarket; set => SetProperty(ref _selectedMarket, value); }
    }
}
