using System.Collections.Generic;
using System.Linq;
using CRM.Models;
using CRM.Services;

namespace CRM.Helpers
{
    /// <summary>
    /// The sales-work reports' options: which users are vendors and which regions the user
    /// manages, the years they cover, and their stored rows.
    /// </summary>
    public static class WalletOptions
    {
        /// <summary>
        /// The vendors' prototype (role id) and attribute (role name): DBVendor.FirstName of a vendor.
        /// </summary>
        public const string ProtoTypeId = "AG";
        public const string VendorAttribute = "Agent";

        /// <summary>
        /// The signed-in user, as the manager of regions (DBRegion.RegionManager).
        /// </summary>
        public static int UserPrototypeId => Settings.UserId;

        /// <summary>
        /// The first year the reports show: the last one; the report year is the one after it.
        /// </summary>
        public static int MinYear() => System.DateTime.Today.Year - 1;

        public static void ClearReportSales() => DBHelper.Database.ClearSalesWorkYear();

        /// <summary>
        /// When the report's rows were downloaded ("" before).
        /// </summary>
        public static string LastSyncUpdateDate(string report) =>
            DBHelper.Database.Connection.Table<DBSalesWorkYear>().OrderByDescending(r => r.LastSynced).FirstOrDefault()?.LastSynced.ToString("dd/MM/yyyy hh:mm:ss tt") ?? "";

        public static string SalesGoalVendor(IEnumerable<DBSalesWorkYear> rows) => SalesGoal(rows);

        public static string SalesGoalRegion(IEnumerable<DBSalesWorkYear> rows) => SalesGoal(rows);

        public static string SalesGoalMarket(IEnumerable<DBSalesWorkYear> rows) => SalesGoal(rows);

        /// <summary>
        /// The year's totals, e.g. "Prospects 180 · Quotes 90 · Not interested 0".
        /// </summary>
        static string SalesGoal(IEnumerable<DBSalesWorkYear> rows) =>
            $"{CurrentLanguage.dict.Prospects} {rows.Sum(r => r.QualifiedProspecs):N0} · {CurrentLanguage.dict.Quotes} {rows.Sum(r => r.Quotes):N0} · {Resx.BaseTextResources.NotInterested} {rows.Sum(r => r.NotInterested):N0}";
    }
}
