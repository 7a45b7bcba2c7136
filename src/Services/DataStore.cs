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
        /// The rows of a lookup table (client types, families, close statuses...), in the
        /// service's order.
        /// </summary>
        public List<T> GetCatalog<T>() where T : new()
        {
            return Db.Table<T>().ToList();
        }

        /// <summary>
        /// The stored client with that code (mega number), with its contact; null when there is none.
        /// </summary>
        public Task<DBClient> GetClientAsync(string megaId)
        {
            var client = Db.Table<DBClient>().FirstOrDefault(c => c.SelvinixId == megaId);
            if (client != null)
                client.Contact = Db.Table<DBContact>().FirstOrDefault(c => c.ClientId == client.ClientId)?.ContactName;
            return Task.FromResult(client);
        }

        /// <summary>
        /// Stores the client and its contact; "OK", or the error.
        /// </summary>
        public Task<string> AddClientAsync(DBClient client)
        {
            try
            {
                client.LastUpdate = DateTime.Now;
                Db.InsertOrReplace(client);
                if (!string.IsNullOrEmpty(client.Contact))
                    Db.InsertOrReplace(new DBContact { ClientId = client.ClientId, ContactName = client.Contact, Active = true, LastUpdate = DateTime.Now });
                return Task.FromResult("OK");
            }
            catch (Exception ex)
            {
                return Task.FromResult(ex.Message);
            }
        }

        public Task<DBLine> GetLineAsync(string id)
        {
            var lineId = int.Parse(id);
            return Task.FromResult(Db.Table<DBLine>().FirstOrDefault(l => l.Id == lineId));
        }

        public Task<string> AddLineAsync(DBLine line)
        {
            try
            {
                line.LastUpdate = DateTime.Now;
                Db.InsertOrReplace(line);
                return Task.FromResult("OK");
            }
            catch (Exception ex)
            {
                return Task.FromResult(ex.Message);
            }
        }

        /// <summary>
        /// Looks an option up on the service by its key: the catalog at that path (only the lines
        /// are asked this way); null when the service has none with that key.
        /// </summary>
        public async Task<DBLine> GetOptionOnlineWithKeyAsync(string path, TableRequestOptionEntity<int> request)
        {
            if (path != AppConstants.PATH_LINE)
                return null;
            var line = (await WebService.GetLines(Settings.UserName, Settings.UserPass)).FirstOrDefault(l => l.Id == request.Key);
            return line == null ? null : new DBLine { Id = line.Id, Description = line.Description, Active = line.Active };
        }

        /// <summary>
        /// The sale with that local id.
        /// </summary>
        public Task<DBSaleWork> GetItemAsync(int localId)
        {
            return Task.FromResult(Db.Find<DBSaleWork>(localId));
        }

        /// <summary>
        /// The sale with that local id when it has reached the stage (e.g. closed); else null.
        /// </summary>
        public DBSaleWork GetCloseStatusSaleDetail(int stage, int localId)
        {
            return Db.Table<DBSaleWork>().FirstOrDefault(s => s.LocalId == localId && s.ConquestStatusValue >= stage);
        }

        public Task AddSaleChange(DBSaleChange change)
        {
            Db.Insert(change);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Keeps a comment written on the phone with the report number of its sale, to be sent.
        /// </summary>
        public Task AddCommentAsync(DBComment comment)
        {
            comment.RecordNum = Db.Find<DBSaleWork>(comment.SaleLocalId)?.RecordNum;
            comment.Guid = Guid.NewGuid().ToString();
            comment.IsValid = true;
            comment.Active = true;
            comment.LastUpdate = DateTime.Now;
            Db.Insert(comment);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The comments of the sale with that local id (its own and those of its report number),
        /// oldest first, after the first skip ones.
        /// </summary>
        public Task<IEnumerable<DBComment>> GetItemsCommentsAsync(string itemId, int skip)
        {
            var localId = int.Parse(itemId);
            var recordNum = Db.Find<DBSaleWork>(localId)?.RecordNum;
            var comments = Db.Table<DBComment>().Where(c => c.SaleLocalId == localId || c.RecordNum == recordNum)
                .OrderBy(c => c.Created).Skip(skip).ToList();
            return Task.FromResult<IEnumerable<DBComment>>(comments);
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
