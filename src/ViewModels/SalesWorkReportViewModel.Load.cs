using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CRM.Helpers;
using CRM.Models;

namespace CRM.ViewModels
{
    public partial class SalesWorkReportViewModel
    {
        /// <summary>
        /// What the report filter chose: the year to show. Handing it over loads the report.
        /// </summary>
        public VendorReportFilter Filter
        {
            set
            {
                SelectedTab = value.Year.ToString();
                RefreshCommand.Execute(null);
            }
        }

        /// <summary>
        /// Fills the vendor, region and market lists from the stored sales work of the year, each
        /// narrowed to the vendor, region or market picked.
        /// </summary>
        protected override void ShowSalesWork(int year)
        {
            var rows = DataBase.object_connection.Table<DBSalesWorkYear>().Where(r => r.Year == year).ToList();
            var markets = DataBase.object_connection.Table<DBMarket>().ToList();
            foreach (var row in rows)
                row.MarketName = markets.FirstOrDefault(m => m.MarketID == row.MarketMegaId)?.Name;
            DataVendors = Months(rows.Where(r => string.IsNullOrEmpty(_vendorName) || r.VendorName == _vendorName), r => $"{r.VendorId},,");
            DataRegions = Months(rows.Where(r => string.IsNullOrEmpty(_regionName) || r.RegionName == _regionName), r => $",{r.RegionMegaId},");
            DataMarkets = Months(rows.Where(r => string.IsNullOrEmpty(_marketName) || r.MarketName == _marketName), r => $",,{r.MarketMegaId}");
        }

        /// <summary>
        /// The rows summed by id and month, in the order of the months, each named by the
        /// vendor, region or market of its id.
        /// </summary>
        static ObservableCollection<DBSalesWorkYear> Months(System.Collections.Generic.IEnumerable<DBSalesWorkYear> rows, Func<DBSalesWorkYear, string> id) =>
            new ObservableCollection<DBSalesWorkYear>(rows.GroupBy(r => (Id: id(r), r.Year, r.Month)).Select(g => new DBSalesWorkYear
            {
                IdVendorRegionMarket = g.Key.Id,
                Year = g.Key.Year,
                Month = g.Key.Month,
                VendorId = g.First().VendorId,
                VendorName = g.Key.Id.Split(',')[0] == "" ? null : g.First().VendorName,
                RegionMegaId = g.First().RegionMegaId,
                RegionName = g.Key.Id.Split(',')[1] == "" ? null : g.First().RegionName,
                MarketMegaId = g.First().MarketMegaId,
                MarketName = g.Key.Id.Split(',')[2] == "" ? null : g.First().MarketName,
                QualifiedProspecs = g.Where(r => r.SalesTypeId == 1).Sum(r => r.Volumn),
                Quotes = g.Where(r => r.SalesTypeId == 2).Sum(r => r.Volumn),
                NotInterested = g.Where(r => r.SalesTypeId == 3).Sum(r => r.Volumn),
                LastSynced = g.Max(r => r.LastSynced)
            }).OrderBy(r => r.CreationDate).ThenBy(r => r.IdVendorRegionMarket));

        /// <summary>
        /// Downloads the sales work of the year and keeps the vendor's months.
        /// </summary>
        Task LoadByVendor(string id, string year) => LoadById(Constants.ReportSalesByVendor, year, () => DataVendors = new ObservableCollection<DBSalesWorkYear>(DataVendors.Where(r => r.VendorId.ToString() == id)));

        /// <summary>
        /// Downloads the sales work of the user's region for the year and keeps the region's months.
        /// </summary>
        Task LoadByRegion(string id, string year) => LoadById(Constants.ReportSalesByRegion, year, () => DataRegions = new ObservableCollection<DBSalesWorkYear>(DataRegions.Where(r => r.RegionMegaId == id)));

        async Task LoadById(string report, string year, Action keep)
        {
            await GetDataWalletAsync(report, year);
            keep();
        }

        /// <summary>
        /// Shows the report of one vendor (or region): its months, last sync and charts.
        /// </summary>
        void LoadDataSalesWorkByVendor(string idVendor, string year)
        {
            var id = idVendor.Split(';')[0];
            if (VendorVisible)
            {
                DataVendors = new ObservableCollection<DBSalesWorkYear>(DataVendors.Where(r => r.IdVendorRegionMarket == id));
                LastSyncVendor = $"{Constants.LastUpdate} {WalletOptions.LastSyncUpdateDate(Constants.ReportSalesByVendor)}";
                CreateChartVendor();
            }
            else
            {
                DataRegions = new ObservableCollection<DBSalesWorkYear>(DataRegions.Where(r => r.IdVendorRegionMarket == id));
                LastSyncRegion = $"{Constants.LastUpdate} {WalletOptions.LastSyncUpdateDate(Constants.ReportSalesByRegion)}";
                CreateChartRegion();
            }
        }

        /// <summary>
        /// Downloads the sales work of the user's market for the chosen year.
        /// </summary>
        Task LoadSalesWorkByMarket() => GetDataWalletAsync(Constants.ReportSalesByMarket, SelectedTab);
    }
}
