using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CRM.Models;
using CRM.Services;

namespace CRM.Logic
{
    /// <summary>
    /// The wallet report's data: downloaded through WebService into the local tables, read from
    /// them, and the helpers of its region and market filter.
    /// </summary>
    public static class Client
    {
        public static ReportSettings AppSettings { get; } = new ReportSettings();

        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        /// <summary>
        /// Downloads the page's data (the user's wallet: the only data refreshed this way, so arg
        /// adds nothing) into the local table when there is a connection; onResult gets 1 when it
        /// was refreshed, 0 when not (the stored rows stay). Returns the time of the refresh (null
        /// when there was none).
        /// </summary>
        public static async Task<T> GetOrRefreshData<T>(Type page, object arg, Action<int> onResult)
        {
            Core.Logic.Client.SetCurrentPageRefreshDataFilePath(page);
            DateTime? refreshed = null;
            if (Core.Logic.Client.HasConnection())
            {
                try
                {
                    var wallet = await WebService.GetWallets(Settings.UserName, Settings.UserPass);
                    DBHelper.Database.ClearWallet();
                    DBHelper.Database.AddWallet(wallet);
                    refreshed = DateTime.Now;
                }
                catch (Exception ex)
                {
                    Common.TrySendError(ex);
                }
            }
            onResult(refreshed == null ? 0 : 1);
            return (T)(object)refreshed;
        }

        public static IEnumerable<T> GetItems<T>(string url, bool cached, bool own, bool filtered) where T : new()
        {
            return Core.Logic.Client.GetItems<T>(url, cached, own, filtered);
        }

        /// <summary>
        /// The address of one item of T.
        /// </summary>
        public static string GetOrRefreshItemUrl<T>(string id)
        {
            return $"{typeof(T).Name}/{id}";
        }

        /// <summary>
        /// The local file that holds the item's data: the app's database.
        /// </summary>
        public static string GetDataFileLocalPath<T>(string url, string id)
        {
            return Common.FileName;
        }

        /// <summary>
        /// The wallet heading of a region or market id: its name, the total of the rows the report
        /// shows (its current region and market) and the time of the newest of them.
        /// </summary>
        public static T GetItem<T>(string id, bool cached) where T : DBWalletHeader, new()
        {
            int.TryParse(id, out var key);
            var rows = GetItems<DBWallet>(Core.Logic.Client.GetOrRefreshItemsUrl<DBWallet>(Core.Logic.Client.GetCurrentRegionId(), Core.Logic.Client.GetCurrentMarketId()), cached, true, true).ToList();
            var total = AppSettings.Currency + Core.Logic.Converter.DecimalToStringFormat(rows.Sum(w => w.Cartera));
            return new T
            {
                RegionName = Core.Logic.Client.RegionName(key),
                MarketName = Core.Logic.Client.MarketName(key),
                TitleTotalWalletRegion = total,
                TitleTotalWalletMarket = total,
                DataCreation = rows.Count == 0 ? (DateTime?)null : rows.Max(w => w.LastUpdatedOnServer),
            };
        }

        /// <summary>
        /// The whole hours from the time until now.
        /// </summary>
        public static string UpdateHoursPassed(DateTime time)
        {
            return ((int)(DateTime.UtcNow - time.ToUniversalTime()).TotalHours).ToString();
        }

        /// <summary>
        /// The rows of a filter: those the selection page sent, or every stored row before it sent
        /// any.
        /// </summary>
        public static List<T> GetFilterSelectedMultipleData<T>(List<T> list, string selectedProperty) where T : new()
        {
            return list ?? Db.Table<T>().ToList();
        }

        /// <summary>
        /// The choices a filter offers: the rows marked selected (their property of that name is
        /// true), or all of them when none is; a single choice is taken, its name given back.
        /// </summary>
        public static List<T> GetFilterCategories<T>(List<T> list, string selectedProperty, ref string selectedName)
        {
            if (list == null)
                return null;
            var property = typeof(T).GetProperty(selectedProperty);
            var marked = list.Where(x => (bool)property.GetValue(x)).ToList();
            var categories = marked.Count > 0 ? marked : list;
            if (categories.Count == 1)
                selectedName = (string)typeof(T).GetProperty(nameof(DBRegion.Description)).GetValue(categories[0]);
            return categories;
        }

        /// <summary>
        /// A choice of the filter popup (the popup kind and the item's type tell the same: region
        /// or market): a region keeps its market; a market takes all its regions (region 0).
        /// </summary>
        public static FilterItem FillFilterModel<T>(T item, int popup, bool selected)
        {
            var filter = new Dictionary<string, string>();
            string name = null;
            if (item is DBRegion region)
            {
                name = region.Description;
                filter[nameof(DBWallet.RegionId)] = region.RegionID;
                filter[nameof(DBWallet.MarketId)] = region.MarketId.ToString();
            }
            if (item is DBMarket market)
            {
                name = market.Description;
                filter[nameof(DBWallet.RegionId)] = "0";
                filter[nameof(DBWallet.MarketId)] = market.MarketID;
            }
            return new FilterItem { Name = name, ConfigFilter = filter };
        }
    }

    /// <summary>
    /// The settings the reports show amounts with: the currency symbol of the phone's culture.
    /// </summary>
    public class ReportSettings
    {
        public string Currency => CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
    }
}
