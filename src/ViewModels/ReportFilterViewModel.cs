/*
 * Drives the modal filter page used by several reports. The constructor receives vendor, region
 * and market lists, drops entries with empty names, sorts them, and preselects defaults. It then
 * sets which pickers are visible and fills the month and year choices. The selected month and year
 * are set later on the main thread. Applying the filter packs the current selections into a
 * VendorReportFilter, closes the modal and navigates to a report route chosen from the tab string
 * the caller passed.
 */
using CRM.Models;
using CRM.Resx;
using CRM.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    public class ReportFilterViewModel : BaseViewModel
    {
        private List<int> _years;
        /// <summary>
        /// 0 means no year was chosen; ExecuteFilterCommand then falls back to the current year.
        /// </summary>
        private int _selectedYear = 0;

        /// <summary>
        /// Maps each picker label to its month number.
        /// </summary>
        private Dictionary<string, int> _months;
        private KeyValuePair<string, int> _selectedMonth;

        private ObservableCollection<DBVendor> _vendors;
        private ObservableCollection<DBRegion> _regions;
        private ObservableCollection<DBMarket> _markets;

        private DBVendor _selectedVendor;
        private DBRegion _selectedRegion;
        private DBMarket _selectedMarket;

        private bool _vendorsVisible;
        private bool _regionsVisible;
        private bool _marketsVisible;

        private string _rptTitle;

        public Command ApplyFilterCommand { get; }

        private ReportFilterPage Page;
        /// <summary>
        /// Tab key from the caller; it sets the title here and picks the target route in
        /// ExecuteFilterCommand.
        /// </summary>
        private string currentTab;
        public ReportFilterViewModel(ReportFilterPage Page, string tab, List<DBVendor> vendors, List<DBRegion> regions, List<DBMarket> markets)
        {
            ((Shell)Application.Current.MainPage).BackgroundColor = Color.FromHex("#B0D56A");
            // Forces the light theme while the filter is shown.
            Xamarin.Forms.Application.Current.UserAppTheme = OSAppTheme.Light;
            this.Page = Page;
            this.currentTab = tab;

            if (tab == "SALESREPORTPAGE")
                this.RptTitle = AppResources.Reports_ReportSummary;

            // Entries without a display name are dropped and the rest are sorted by name for the
            // pickers.
            this.Vendors = new ObservableCollection<DBVendor>(vendors.Where(v => string.IsNullOrEmpty(v.Description) == false)
                                                                     .OrderBy(v => v.Description));

            this.Regions = new ObservableCollection<DBRegion>(regions.Where(v => string.IsNullOrEmpty(v.Name) == false)
                                                                     .OrderBy(v => v.Name));

            this.Markets = new ObservableCollection<DBMarket>(markets.Where(v => string.IsNullOrEmpty(v.Description) == false)
                                                                     .OrderBy(v => v.Description));

            // A vendor is preselected only when exactly one remains; otherwise SelectedVendor
            // stays null and VendorId is sent empty.
            if (this._vendors.Count == 1)
                this.SelectedVendor = this._vendors.FirstOrDefault();

            // FirstOrDefault gives null for an empty list, which later becomes an empty RegionId
            // or MarketId.
            this.SelectedRegion = this._regions.FirstOrDefault();
            this.SelectedMarket = this._markets.FirstOrDefault();
            // Must run after the preselection above, because its multi-entry branch clears the
            // market just chosen.
            this.SetVisibleElements();
            CreateMonths();
            CreateYears();
            ApplyFilterCommand = new Command(() => ExecuteFilterCommand());
            Title = "Reports";

            // Runs after the constructor returns. If no Months entry has the current month's
            // value, SelectedMonth becomes the default pair with Value 0.
            MainThread.InvokeOnMainThreadAsync(() =>
            {
                this.SelectedMonth = this.Months.FirstOrDefault(x => x.Value == DateTime.Now.Date.Month);
                this.SelectedYear = DateTime.Now.Year;
            });
        }

        private void SetVisibleElements()
        {
            // With exactly one region and one market, those pickers are hidden and their
            // preselected values are kept.
            if (this._regions.Count == 1 && this._markets.Count == 1)
            {
                this.VendorsVisible = true;
                this.RegionsVisible = false;
                this.MarketsVisible = false;
            }
            else
            {
                this.SelectedMarket = null;
                this.VendorsVisible = true;
                this.RegionsVisible = true;
                this.MarketsVisible = true;
            }
        }

        private async void ExecuteFilterCommand()
        {
            VendorReportFilter vendorReportFilter = new VendorReportFilter();
            // A month or year still at 0, for example before the main-thread callback has run, is
            // replaced with the current date's value.
            vendorReportFilter.Month = (this._selectedMonth.Value == 0 ? DateTime.Now.Month : this._selectedMonth.Value);
            vendorReportFilter.Year = (this._selectedYear == 0 ? DateTime.Now.Year : this._selectedYear);
            vendorReportFilter.VendorId = this._selectedVendor == null ? "" : this._selectedVendor.VendorID;
            vendorReportFilter.RegionId = this._selectedRegion == null ? "" : this._selectedRegion.RegionID;
            vendorReportFilter.MarketId = this._selectedMarket == null ? "" : this._selectedMarket.MarketID;
            vendorReportFilter.SubmissionId = this._selectedMarket == null ? "" : this._selectedMarket.SubmissionID;


            // SALESWORKPAGE and WALLETPAGE have their own routes; every other tab, including
            // SALESREPORTPAGE and WALLETREGIONREPORTPAGE, goes to RESUMEREPORTPAGE.
            var url = "RESUMEREPORTPAGE";
            if (currentTab == "SALESWORKPAGE")
                url = "SALESWORKREPORTPAGE";
            else if (currentTab == "WALLETPAGE")
                url = "WALLETREPORTPAGE";

            // The modal is closed first, then the report is opened with the filter passed under
            // the "Filter" key.
            await Application.Current.MainPage.Navigation.PopModalAsync();
            await Shell.Current.GoToAsync(url, new Dictionary<string, object>{
                                                                    { "Filter", vendorReportFilter }
                                                                });
        }
        private void CreateMonths()
        {
            // The first entry uses the numeric text of CurrentMonthReport().Month as its label.
            // Dictionary initializers throw on a duplicate key, so that label must differ from
            // every month name.
            this._months = new Dictionary<string, int>
            {
                { this.CurrentMonthReport().Month.ToString(), this.CurrentMonthReport().Month },
                { AppResources.January, 1 },
                { AppResources.February, 2 },
                { AppResources.March, 3 },
                { AppResources.April, 4 },
                { AppResources.May, 5 },
                { AppResources.June, 6 },
                { AppResources.July, 7 },
                { AppResources.August, 8 },
                { AppResources.September, 9 },
                { AppResources.October, 10 },
                { AppResources.November, 11 },
                { AppResources.December, 12 }
            };
        }
        /// <summary>
        /// Builds a descending list starting at the current year; if the current year is Y, the
        /// result is Y, Y-1, … down to 2000.
        /// </summary>
        private void CreateYears()
        {
            if (this._years != null && this._years.Count > 0)
                this._years.Clear();

            int actualYear = DateTime.Now.Year;
            int startYear = 2000;

            // The setter replaces the list and raises change notification, so the Clear above only
            // empties the previous list instance.
            this.Years = new List<int>();
            this._years.Add(actualYear);
            for (int i = actualYear; i >= startYear; i--)
            {
                if (i != actualYear)
                    this._years.Add(i);
            }

            OnPropertyChanged("Years");
        }
        /// <summary>
        /// Returns a new list on every read, or null before CreateMonths has run.
        /// </summary>
        public List<KeyValuePair<string, int>> Months { get => this._months?.ToList(); }
        public List<int> Years { get => _years; set => SetProperty(ref _years, value); }
        public int SelectedYear { get => _selectedYear; set => SetProperty(ref _selectedYear, value); }
        public KeyValuePair<string, int> SelectedMonth { get => _selectedMonth; set => SetProperty(ref _selectedMonth, value); }
        public ObservableCollection<DBVendor> Vendors { get => _vendors; set => SetProperty(ref _vendors, value); }
        public ObservableCollection<DBRegion> Regions { get => _regions; set => SetProperty(ref _regions, value); }
        public ObservableCollection<DBMarket> Markets { get => _markets; set => SetProperty(ref _markets, value); }
        public DBVendor SelectedVendor { get => _selectedVendor; set => SetProperty(ref _selectedVendor, value); }
        public DBRegion SelectedRegion { get => _selectedRegion; set => SetProperty(ref _selectedRegion, value); }
        public DBMarket SelectedMarket { get => _selectedMarket; set => SetProperty(ref _selectedMarket, value); }
        public bool VendorsVisible { get => _vendorsVisible; set => SetProperty(ref _vendorsVisible, value); }
        public bool RegionsVisible { get => _regionsVisible; set => SetProperty(ref _regionsVisible, value); }
        public bool MarketsVisible { get => _marketsVisible; set => SetProperty(ref _marketsVisible, value); }
        public string RptTitle { get => _rptTitle; set => SetProperty(ref _rptTitle, value); }
    }
}
