using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// The signed-in user's name with the CRM service.
        /// </summary>
        public string CurrentLogin => Settings.UserName;

        /// <summary>
        /// The signed-in user as the service calls take it.
        /// </summary>
        public SessionUser User => new SessionUser();

        /// <summary>
        /// The stored clients (the signed-in user's, as downloaded); neither argument narrows them.
        /// </summary>
        public Task<IEnumerable<DBClient>> GetClientsAsync(int kind, bool forceRefresh)
        {
            return Task.FromResult<IEnumerable<DBClient>>(Db.Table<DBClient>().ToList());
        }

        /// <summary>
        /// The stored phone lines, only the active ones when asked, of one client (0: of all).
        /// </summary>
        public Task<IEnumerable<DBLine>> GetLinesAsync(bool activeOnly, int idClient)
        {
            var lines = Db.Table<DBLine>().ToList()
                .Where(l => (!activeOnly || l.Active) && (idClient == 0 || l.ClientId == idClient));
            return Task.FromResult(lines);
        }
    }
}
