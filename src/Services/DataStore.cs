using System;
using System.Threading.Tasks;
using CRM.Models;

namespace CRM.Services
{
    /// <summary>
    /// The view models' reader and writer of the local tables.
    /// </summary>
    public class DataStore
    {
        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        /// <summary>
        /// The signed-in vendor's goal and sales for this month; an empty row when there are none.
        /// </summary>
        public Task<DBVendorSale> GetCustomAsync()
        {
            var vendor = Settings.UserId.ToString();
            var now = DateTime.Now;
            var sale = Db.Table<DBVendorSale>().FirstOrDefault(s => s.VendedorId == vendor && s.Year == now.Year && s.Month == now.Month);
            return Task.FromResult(sale ?? new DBVendorSale());
        }

        /// <summary>
        /// Empties every local table. It finishes before it returns, as callers wait on it.
        /// </summary>
        public Task ClearDataStore()
        {
            var db = DBHelper.Database;
            db.ClearDefaults();
            db.ClearFamilyWeights();
            db.ClearGainReasons();
            db.ClearSalesWork();
            db.ClearComments();
            db.ClearReportNum();
            db.ClearPromotions();
            db.ClearWallet();
            db.ClearVendorSales();
            db.ClearSalesYearClient();
            db.ClearSalesYearVendor();
            db.ClearSalesYearRegion();
            db.ClearSalesYearMarket();
            db.ClearSalesWorkYear();
            return Task.CompletedTask;
        }
    }
}
