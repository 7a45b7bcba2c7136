using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CRM.Data;
using CRM.Models;
using CRM.Services;

namespace CRM.ViewModels
{
    public partial class SalesReportViewModel
    {
        int _month;
        string _vendorId;
        string _regionId;
        string _marketId;

        /// <summary>
        /// What the report filter chose: the month and year to load up to, and the vendor, region
        /// and market whose clients, vendors and regions are loaded. Without an ItemId the report
        /// is the signed-in user's. Handing it over loads the report.
        /// </summary>
        public VendorReportFilter Filter
        {
            set
            {
                SelectedYear = value.Year;
                _month = value.Month;
                _vendorId = value.VendorId;
                _regionId = value.RegionId;
                _marketId = value.MarketId;
                itemId = itemId ?? Settings.UserId.ToString();
                RefreshCommand.Execute(null);
            }
        }

        string _walletName;
        public string WalletName
        {
            get => _walletName;
            set => SetProperty(ref _walletName, value);
        }

        /// <summary>
        /// Downloads the year's sales up to the filter's month (the clients of its vendor, the
        /// vendors of its region, the regions of its market, and the markets) into the local
        /// tables, each month's old rows first removed, and reads the year's market rows; returns
        /// the number of rows downloaded. The client, vendor and region rows are then read for the
        /// same year and months.
        /// </summary>
        async Task<int> LoadData()
        {
            var db = DBHelper.Database;
            int count = 0;
            for (int month = 1; month <= _month; month++)
            {
                var clients = await WebService.GetSalesYearClients(Settings.UserName, Settings.UserPass, _selectedYear, month, _vendorId);
                db.ClearSalesYearClient(_selectedYear, month, _vendorId);
                db.AddSalesYearClient(clients);
                var vendors = await WebService.GetSalesYearVendors(Settings.UserName, Settings.UserPass, _selectedYear, month, _regionId);
                db.ClearSalesYearVendor(_selectedYear, month, _regionId);
                db.AddSalesYearVendor(vendors);
                var regions = await WebService.GetSalesYearRegions(Settings.UserName, Settings.UserPass, _selectedYear, month, _marketId);
                db.ClearSalesYearRegion(_selectedYear, month, _marketId);
                db.AddSalesYearRegion(regions);
                var markets = await WebService.GetSalesYearMarkets(Settings.UserName, Settings.UserPass, _selectedYear, month);
                db.ClearSalesYearMarket(_selectedYear, month);
                db.AddSalesYearMarket(markets);
                count += clients.Count + vendors.Count + regions.Count + markets.Count;
            }
            YearSalesPeriod.Year = _selectedYear;
            YearSalesPeriod.Month = _month;
            DataMarkets = new ObservableCollection<DBSalesYearMarket>(db.Connection.Table<DBSalesYearMarket>()
                .Where(x => x.Year == _selectedYear && x.Month <= _month).OrderBy(x => x.Month).ToList());
            return count;
        }

        /// <summary>
        /// Shows the charts just built.
        /// </summary>
        void CreateMultiBarChart()
        {
            OnPropertyChanged(nameof(MultiBarChart));
            OnPropertyChanged(nameof(MultiBarLineChartVendor));
            OnPropertyChanged(nameof(MultiBarLineChartRegion));
            OnPropertyChanged(nameof(MultiBarChartAxis));
        }
    }
}
