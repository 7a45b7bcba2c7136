using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CRM.Models;
using CRM.Services;
using Xamarin.Essentials;

namespace CRM.Core.Logic
{
    /// <summary>
    /// The wallet report's scope (its region, market and the user's role, kept in the session
    /// settings) and its lists, read from the local tables.
    /// </summary>
    public static class Client
    {
        static string currentPageRefreshDataFilePath;

        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        /// <summary>
        /// The region the wallet report shows (chosen in its filter), -1 for none.
        /// </summary>
        public static int GetCurrentRegionId()
        {
            return Settings.RptWalletRegionFilter > 0 ? Settings.RptWalletRegionFilter : -1;
        }

        public static int GetCurrentMarketId()
        {
            return Settings.RptWalletMarketFilter > 0 ? Settings.RptWalletMarketFilter : -1;
        }

        public static string GetCurrentRegion()
        {
            return RegionName(GetCurrentRegionId());
        }

        public static string GetCurrentMarket()
        {
            return MarketName(GetCurrentMarketId());
        }

        public static string GetCurrentUserRole()
        {
            return Settings.UserRoleName;
        }

        public static bool HasConnection()
        {
            return ConnectionState.CheckConnection();
        }

        /// <summary>
        /// The name of a stored region or market; "" for none.
        /// </summary>
        public static string RegionName(int regionId)
        {
            return Db.Table<DBRegion>().Where(r => r.RegionId == regionId).FirstOrDefault()?.RegionDesc ?? "";
        }

        public static string MarketName(int marketId)
        {
            return Db.Table<DBMarket>().Where(m => m.MarketId == marketId).FirstOrDefault()?.MarketDesc ?? "";
        }

        /// <summary>
        /// The data file of the page whose data was refreshed last (named after the page, in the
        /// app's data folder), until it is removed.
        /// </summary>
        public static string GetCurrentPageRefreshDataFilePath()
        {
            return currentPageRefreshDataFilePath;
        }

        public static void SetCurrentPageRefreshDataFilePath(Type page)
        {
            currentPageRefreshDataFilePath = Path.Combine(FileSystem.AppDataDirectory, page.Name);
        }

        public static void RemoveCurrentPageRefreshDataFilePath()
        {
            currentPageRefreshDataFilePath = null;
        }

        /// <summary>
        /// The address of a list of T: its region and market (0 or less: any).
        /// </summary>
        public static string GetOrRefreshItemsUrl<T>(int regionId = 0, int marketId = 0)
        {
            return $"{typeof(T).Name}?{nameof(DBWallet.RegionId)}={regionId}&{nameof(DBWallet.MarketId)}={marketId}";
        }

        /// <summary>
        /// The stored rows of T the address names: those whose property of each name in its query
        /// holds the value (a value of 0 or less takes any). The three flags choose among the
        /// service's cached lists; here every list is the local table.
        /// </summary>
        public static IEnumerable<T> GetItems<T>(string url, bool cached, bool own, bool filtered) where T : new()
        {
            IEnumerable<T> items = Db.Table<T>().ToList();
            foreach (var pair in url.Split('?').Last().Split('&').Select(p => p.Split('=')).Where(p => p.Length == 2 && int.TryParse(p[1], out var value) && value > 0))
            {
                var property = typeof(T).GetProperty(pair[0]);
                items = items.Where(i => Convert.ToString(property.GetValue(i)) == pair[1]).ToList();
            }
            return items;
        }
    }
}
