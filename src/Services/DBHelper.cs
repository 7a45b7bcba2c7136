/*
 * Keeps the app's local SQLite database. A shared instance, built on first read of Database, opens
 * the connection and makes sure every mapped table exists. Its methods then empty, rebuild, fill
 * or update those tables. Lists from the service arrive as WS objects and are written with
 * InsertOrReplaceAll, so a row whose primary key is already stored is overwritten rather than
 * duplicated; works and comments made on the device arrive as DB objects. Sales summaries can be
 * emptied whole or for one year and month, narrowed by client vendor, market or region. Each
 * method catches the exceptions from its database work and passes them to Common.TrySendError, so
 * a failed call returns normally and the caller gets no signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using CRM.Models;
using CRM.SData;

namespace CRM.Services
{
    public partial class DBHelper
    {
        /// <summary>
        /// The one connection all methods use. It stays null if opening fails in the constructor;
        /// each later call then throws inside its own try and is only reported.
        /// </summary>
        SQLiteConnection db;

        /// <summary>
        /// Backing field for the shared instance; it is null until Database is first read.
        /// </summary>
        private static DBHelper database = null;

        public static DBHelper Database
        {
            get
            {
                // The instance is built on first access, so the file is opened and the tables are
                // created at that moment rather than at app start.
                if (database == null)
                {
                    database = new DBHelper();
                }
                return database;
            }
        }

        /// <summary>
        /// Opens the database and prepares the schema. Because failures are caught here, the object
        /// is always constructed, even when no table could be made.
        /// </summary>
        public DBHelper()
        {
            try
            {
                // Opens the connection with Common's file path and open flags. The third argument,
                // false, makes sqlite-net store DateTime values as text rather than as ticks.
                db = new SQLiteConnection(Common.FileName,Common.Flags,false);
                // CreateTable makes a missing table. For a table that already exists, it keeps the
                // rows and only adds mapped columns the table lacks, so this sequence can run on
                // every start without losing data.
                db.CreateTable<DBVendor>();
                db.CreateTable<DBLog>();
                db.CreateTable<DBSaleChange>();
                db.CreateTable<DBClient>();
                db.CreateTable<DBClientType>();
                db.CreateTable<DBMarket>();
                db.CreateTable<DBRegion>();
                db.CreateTable<DBFamily>();
                db.CreateTable<DBFamilyWeight>();
                db.CreateTable<DBProyect>();
                db.CreateTable<DBCloseStatus>();
                db.CreateTable<DBGainReason>();
                db.CreateTable<DBGainReason>();
                db.CreateTable<DBLine>();
                db.CreateTable<DBContact>();
                db.CreateTable<DBSaleWork>();
                db.CreateTable<DBComment>();
                db.CreateTable<DBPromotion>();
                db.CreateTable<DBWallet>();
                db.CreateTable<DBReportNum>();
                db.CreateTable<DBVendorSale>();
                db.CreateTable<DBSalesYearClient>();
                db.CreateTable<DBSalesYearVendor>();
                db.CreateTable<DBSalesYearMarket>();
                db.CreateTable<DBSalesYearRegion>();
                db.CreateTable<DBSalesWorkYear>();
                db.CreateTable<DBCatalog>();
                db.CreateTable<DBCurrency>();
                db.CreateTable<DBExchangeRate>();
                
            }
            catch (Exception ex)
            {
                // If one CreateTable throws, the tables after it in the list are not created on
                // this run; the error is reported and the instance is still handed out.
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Empties ten catalog, contact and client tables in sequence. If a delete throws, the
        /// tables after it keep their rows. Gain reasons, family weights, promotions and the sales
        /// tables are not touched.
        /// </summary>
        public void ClearDefaults()
        {
            try
            {
                db.DeleteAll<DBVendor>();
                db.DeleteAll<DBProyect>();
                db.DeleteAll<DBFamily>();
                db.DeleteAll<DBRegion>();
                db.DeleteAll<DBMarket>();
                db.DeleteAll<DBContact>();
                db.DeleteAll<DBCloseStatus>();
                db.DeleteAll<DBLine>();
                db.DeleteAll<DBClient>();
                db.DeleteAll<DBClientType>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Unlike ClearClients, dropping and creating the table rebuilds it from the current
        /// DBClient mapping, so columns removed or changed in the mapping take their new shape. All
        /// rows are lost in either case.
        /// </summary>
        public void RecreateClient()
        {
            try
            {
                db.DropTable<DBClient>();
                db.CreateTable<DBClient>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Removes every client row but keeps the table and its existing columns.
        /// </summary>
        public void ClearClients()
        {
            try
            {
                db.DeleteAll<DBClient>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Same rebuild as RecreateClient, for the contact table; every contact row is lost.
        /// </summary>
        public void RecreateContact()
        {
            try
            {
                db.DropTable<DBContact>();
                db.CreateTable<DBContact>();

            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearContacts()
        {
            try
            {
                db.DeleteAll<DBContact>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearClientType()
        {
            try
            {
                db.DeleteAll<DBClientType>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearMarkets()
        {
            try
            {
                db.DeleteAll<DBMarket>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearRegions()
        {
            try
            {
                db.DeleteAll<DBRegion>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Removes all family rows, then runs CreateTable on the table that still exists.
        /// </summary>
        public void ClearFamilies()
        {
            try
            {
                db.DeleteAll<DBFamily>();
                // The table is still present at this point, so this only adds columns the mapping
                // has and the table lacks; it does not bring back any rows.
                db.CreateTable<DBFamily>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearFamilyWeights()
        {
            try
            {
                db.DeleteAll<DBFamilyWeight>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearProyects()
        {
            try
            {
                db.DeleteAll<DBProyect>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearCloseStatuses()
        {
            try
            {
                db.DeleteAll<DBCloseStatus>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearGainReasons()
        {
            try
            {
                db.DeleteAll<DBGainReason>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearLines()
        {
            try
            {
                db.DeleteAll<DBLine>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearVendors()
        {
            try
            {
                db.DeleteAll<DBVendor>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Vendors are stored as DBVendor rows, so this rebuilds the vendor table.
        /// </summary>
        public void RecreateVendors()
        {
            try
            {
                db.DropTable<DBVendor>();
                db.CreateTable<DBVendor>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Drop and create rebuilds the monthly vendor sales table from its mapping, losing every
        /// stored month.
        /// </summary>
        public void RecreateVendorSale()
        {
            try
            {
                db.DropTable<DBVendorSale>();
                db.CreateTable<DBVendorSale>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearVendorSales()
        {
            try
            {
                db.DeleteAll<DBVendorSale>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearSalesWork()
        {
            try
            {
                db.DeleteAll<DBSaleWork>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Removes two kinds of works. A work that is closed and not in process goes, and so does
        /// one that is in process and not closed. A work with both flags 1 or both flags 0 stays.
        /// </summary>
        public void ClearClosedWorks()
        {
            try
            {
                // Example: works A (IsClosed 1, IsInProcess 0), B (0, 1) and C (0, 0). A is
                // removed by this statement, B by the next one, and C remains.
                db.CreateCommand("DELETE FROM SaleWork WHERE IsClosed = 1 AND IsInProcess = 0").ExecuteNonQuery();
                db.CreateCommand("DELETE FROM SaleWork WHERE IsClosed = 0 AND IsInProcess = 1").ExecuteNonQuery();
                // CheckPoint is called on the shared instance, not on this; the two are the same
                // object only when this method is reached through Database.
                Database.CheckPoint();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearComments()
        {
            try
            {
                db.DeleteAll<DBComment>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearReportNum()
        {
            try
            {
                db.DeleteAll<DBReportNum>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearPromotions()
        {
            try
            {
                db.DeleteAll<DBPromotion>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Deletes the comments of one work. The caller passes the work's Id, but comments are
        /// linked to works by RecordNum, so the method first looks the work up.
        /// </summary>
        public void DeleteCommentsBySalesID(int salesId)
        {
            try
            {
                // FirstOrDefault on the table query becomes a SELECT limited to one row; an Id
                // with no matching work yields null.
                var salework = db.Table<DBSaleWork>().FirstOrDefault(x => x.Id == salesId);
                // With no work found, nothing is deleted and no error is raised. Otherwise every
                // comment carrying that RecordNum is deleted.
                if (salework != null)
                    db.Execute("DELETE FROM Comment WHERE RecordNum = ?", new object[] { salework.RecordNum });
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Removes the report number rows whose Name equals the given string; an unknown name
        /// deletes nothing.
        /// </summary>
        public void DeleteReportNum(string reportNum)
        {
            try
            {
                db.Execute("DELETE FROM ReportNum WHERE Name = ?", new object[] { reportNum });
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Despite the parameter name, the value is matched against the work's RecordNum, and every
        /// work with that RecordNum is removed.
        /// </summary>
        public void DeleteWorkSale(string reportNum)
        {
            try
            {
                db.Execute("DELETE FROM SaleWork WHERE RecordNum = ?", new object[] { reportNum });
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Deletes report numbers one at a time, each inside its own try, so one failing delete
        /// does not stop the others.
        /// </summary>
        public void DeleteReportNums(List<DBReportNum> reportNums)
        {
            // The loop itself is outside any try, so a null list throws to the caller instead of
            // being reported.
            foreach (var report in reportNums)
            {
                try
                {
                    db.Execute("DELETE FROM ReportNum WHERE Name = ?", new object[] { report.Name });
                }
                catch (Exception ex)
                {
                    Common.TrySendError(ex);
                }
            }
        }

        public void ClearWallet()
        {
            try
            {
                db.DeleteAll<DBWallet>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }
        public void ClearSalesYearClient()
        {
            try
            {
                db.DeleteAll<DBSalesYearClient>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Clears one vendor's client sales for a single month, leaving other months and other
        /// vendors as they are.
        /// </summary>
        public void ClearSalesYearClient(int year, int month, string vendedorId)
        {
            try
            {
                // Loads the matching rows first so that each one can be deleted by its Id. An
                // empty result means no deletes run.
                var saleOfClients = db.Table<DBSalesYearClient>().Where(x => x.Year == year && x.Month == month && x.VendorId == vendedorId)?.ToList();
                foreach (var sale in saleOfClients)
                {
                    // Each row gets its own DELETE. The repeated Year, Month and VendorId
                    // conditions only re-check what the query already matched; the Id does the
                    // real selection.
                    db.Execute("DELETE FROM SalesYearClient WHERE Id = ? AND Year = ? AND Month = ? AND VendorId = ?", new object[] { sale.Id, year, month, vendedorId });
                }
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearSalesYearMarket()
        {
            try
            {
                db.DeleteAll<DBSalesYearMarket>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Same per-row deletion as the client overload, narrowed only by year and month, so every
        /// market's rows for that month are removed.
        /// </summary>
        public void ClearSalesYearMarket(int year, int month)
        {
            try
            {
                var saleOfMarkets = db.Table<DBSalesYearMarket>().Where(x => x.Year == year && x.Month == month)?.ToList();
                foreach (var sale in saleOfMarkets)
                {
                    db.Execute("DELETE FROM SalesYearMarket WHERE Id = ? AND Year = ? AND Month = ?", new object[] { sale.Id, year, month});
                }
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearSalesYearRegion()
        {
            try
            {
                db.DeleteAll<DBSalesYearRegion>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Clears the region sales of one market for a month. Example: year Y, month 3 and market M
        /// remove only the rows that have all three values.
        /// </summary>
        public void ClearSalesYearRegion(int year, int month, string marketId)
        {
            try
            {
                var saleOfRegions = db.Table<DBSalesYearRegion>().Where(x => x.Year == year && x.Month == month && x.MarketId == marketId)?.ToList();
                foreach (var sale in saleOfRegions)
                {
                    db.Execute("DELETE FROM SalesYearRegion WHERE Id = ? AND Year = ? AND Month = ? AND MarketId = ?", new object[] { sale.Id, year, month, marketId });
                }
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearSalesYearVendor()
        {
            try
            {
                db.DeleteAll<DBSalesYearVendor>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Clears the vendor sales of one region for a month, using the same
        /// select-then-delete-by-Id steps.
        /// </summary>
        public void ClearSalesYearVendor(int year, int month, string regionId)
        {
            try
            {
                var saleOfVendors = db.Table<DBSalesYearVendor>().Where(x => x.Year == year && x.Month == month && x.RegionId == regionId)?.ToList();
                foreach (var sale in saleOfVendors)
                {
                    db.Execute("DELETE FROM SalesYearVendor WHERE Id = ? AND Year = ? AND Month = ? AND RegionId = ?", new object[] { sale.Id, year, month, regionId });
                }
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void ClearSalesWorkYear()
        {
            try
            {
                db.DeleteAll<DBSalesWorkYear>();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// A single statement removes the work summaries for one region and month. The region is
        /// matched on the SaleWork_IdRegion column.
        /// </summary>
        public void ClearSalesWorkYearRegion(int year, int month, string regionId)
        {
            try
            {
                db.Execute("DELETE FROM SalesWorkYear WHERE SaleWork_IdRegion = ? AND Year = ? AND Month = ?", new object[] { regionId, year, month });
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Like the region version, but matched on SaleWork_IdMarket.
        /// </summary>
        public void ClearSalesWorkYearMarket(int year, int month, string marketId)
        {
            try
            {
                db.Execute("DELETE FROM SalesWorkYear WHERE SaleWork_IdMarket = ? AND Year = ? AND Month = ?", new object[] { marketId, year, month });
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Removes the work summaries of every region and market for the given month.
        /// </summary>
        public void ClearSalesWorkYearMonth(int year, int month)
        {
            try
            {
                db.Execute("DELETE FROM SalesWorkYear WHERE Year = ? AND Month = ?", new object[] { year, month });
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Each market is written by its type's mapping; a market whose primary key is already
        /// stored is overwritten. The same rule holds for the Add methods below that take lists.
        /// </summary>
        public void AddMarket(List<WSMarket> markets)
        {
            try
            {
                db.InsertOrReplaceAll(markets);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void AddRegion(List<WSRegion> regions)
        {
            try
            {
                db.InsertOrReplaceAll(regions);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
           
        }

        public void AddFamily(List<WSFamily> families)
        {
            try
            {
                // A family already stored with the same (unique) Id is replaced, not added twice.
                db.InsertOrReplaceAll(families);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        public void AddFamilyWeights(List<WSFamilyWeight> families)
        {
            try
            {
                // Like families, a weight already stored is replaced.
                db.InsertOrReplaceAll(families);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
         
        }

        public void AddProyect(List<WSProyect> proyects)
        {
            try
            {
                db.InsertOrReplaceAll(proyects);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        public void AddCloseStatus(List<WSCloseStatus> closeStatuses)
        {
            try
            {
                db.InsertOrReplaceAll(closeStatuses);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        public void AddGainReason(List<WSGainReason> gainReasons)
        {
            try
            {
                db.InsertOrReplaceAll(gainReasons);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        public void AddLine(List<WSLine> lines)
        {
            try
            {
                db.InsertOrReplaceAll(lines);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        /// <summary>
        /// Writes the downloaded clients, overwriting stored clients with the same key.
        /// </summary>
        public void AddClient(List<WSClient> clients)
        {
            try
            {
                var clientesEnBd = db.Table<DBClient>().ToList();
                // An empty list is skipped. A null list throws on Count, and that error is
                // reported.
                if (clients.Count > 0)
                    db.InsertOrReplaceAll(clients);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        public void AddContact(List<WSContact> contacts)
        {
            try
            {
                db.InsertOrReplaceAll(contacts);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        public void AddClientType(List<WSClientType> clientTypes)
        {
            try
            {
                db.InsertOrReplaceAll(clientTypes);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        /// <summary>
        /// Wraps each string in a DBReportNum that has only Name set. Each item is written in its
        /// own try, so one failure does not stop the rest.
        /// </summary>
        public void AddReportNum(List<string> reportNums)
        {
            foreach (string report in reportNums)
            {
                try
                {
                    var reportNum = new DBReportNum { Name = report };
                    db.InsertOrReplace(reportNum);
                }
                catch (Exception ex)
                {
                    Common.TrySendError(ex);
                }
            }
        }

        /// <summary>
        /// Turns a downloaded month of vendor sales into a DBVendorSale row, copying its figures
        /// one for one.
        /// </summary>
        public void AddVendorMonthSale(WSVendorSale sale)
        {
            try
            {
                // LastUpdate is set to the device's local time at the moment of saving, not taken
                // from the service, so it records when this copy was stored.
                DBVendorSale dbVendorSale = new DBVendorSale
                {
                    Id = sale.Id,
                    CompanyId = sale.CompanyId,
                    Name = sale.Name,
                    SalesTarget = sale.SalesTarget,
                    UserProfileId = sale.UserProfileId,
                    Year = sale.Year,
                    Month = sale.Month,
                    TotalSale = sale.TotalSale,
                    Difference = sale.Difference,
                    LastUpdate = DateTime.Now
                };
                // A vendor's month is stored once: a later download of it replaces the row.
                db.InsertOrReplace(dbVendorSale);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Uses a plain Insert. A work whose key is already stored makes Insert throw; the error is
        /// reported and the existing row stays unchanged.
        /// </summary>
        public void AddSaleWork(DBSaleWork sale)
        {
            try
            {
                db.Insert(sale);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Merges downloaded works with local ones and then moves the local document counter
        /// forward.
        /// </summary>
        public void AddSalesWork(List<WSSaleWork> sales)
        {
            try
            {
                // The works the service has are replaced; those changed here and not sent yet stay,
                // in place of their downloaded copies, for the next upload (as comments do).
                db.Table<DBSaleWork>().Delete(w => w.Synced);
                // After the delete, only unsynced works remain, and their RecordNums are collected
                // here.
                var pending = db.Table<DBSaleWork>().ToList().Select(w => w.RecordNum).ToList();
                // Example: works R1 (unsynced) and R2 (synced) are stored, and the service sends
                // R1 and R3. R2 was deleted above, R1 is skipped here, and R3 is written, so the
                // local edit of R1 survives.
                db.InsertOrReplaceAll(sales.Where(s => !pending.Contains(s.RecordNum)).ToList());
                // The phone's last document number catches up with the last closing the service has.
                var lastClose = SqlService.GetCloseLastRecord(Settings.OrderSerie);
                // A stored value that is not numeric, or is missing, leaves lastWork at 0, so any
                // positive last closing moves the counter.
                int.TryParse(LocalDataService.GetWorkLastRecord(Settings.OrderSerie), out var lastWork);
                // Example: with a last closing of 120 and a local last work of 100, the control
                // "workSOP" is set to 119. With 90 against 100, nothing changes.
                if (lastClose > lastWork)
                    LocalDataService.UpdateControlID("workSOP", lastClose - 1);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Unlike AddSaleWork, this method replaces a comment that has the same key instead of
        /// failing on it.
        /// </summary>
        public void AddComment(DBComment comment)
        {
            try
            {
                db.InsertOrReplace(comment);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
       
        }
        
        /// <summary>
        /// Writes downloaded comments, overwriting stored comments with matching keys.
        /// </summary>
        public void AddComments(List<WSComment> comments)
        {
            try
            {
                db.InsertOrReplaceAll(comments);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
           
        }
        
        public void AddPromotion(List<WSPromotion> promotions)
        {
            try
            {
                db.InsertOrReplaceAll(promotions);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        public void AddWallet(List<WSWallet> wallet)
        {
            try
            {
                db.InsertOrReplaceAll(wallet);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
           
        }

        public void AddVendors(List<WSUser> vendors)
        {
            try
            {
                db.InsertOrReplaceAll(vendors);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
         
        }

        public void AddSalesYearClient(List<WSSalesYearClient> sales)
        {
            try
            {
                db.InsertOrReplaceAll(sales);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        public void AddSalesYearVendor(List<WSSalesYearVendor> sales)
        {
            try
            {
                db.InsertOrReplaceAll(sales);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }

        }

        public void AddSalesWorkYear(List<WSSalesWorkYear> salesWork)
        {
            try
            {
                db.InsertOrReplaceAll(salesWork);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        public void AddSalesYearMarket(List<WSSalesYearMarket> sales)
        {
            try
            {
                db.InsertOrReplaceAll(sales);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        public void AddSalesYearRegion(List<WSSalesYearRegion> sales)
        {
            try
            {
                db.InsertOrReplaceAll(sales);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Update matches the row by primary key and overwrites all mapped columns. A sale whose
        /// key matches no row changes nothing.
        /// </summary>
        public void UpdateSaleWork(DBSaleWork sale)
        {
            try
            {
                db.Update(sale);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }

        /// <summary>
        /// Overwrites the stored comment with the same primary key.
        /// </summary>
        public void UpdateComment(DBComment comment)
        {
            try
            {
                db.Update(comment);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
            
        }
        
        /// <summary>
        /// Moves comment errors onto the work they belong to. If any comment of the given RecordNum
        /// is marked as an error, the work is flagged and its comments are removed; otherwise the
        /// work's error flag and date are cleared.
        /// </summary>
        public void SyncCommentsByRecordNum(string recordNum)
        {
            try
            {
                // Only comments of this RecordNum with IsError set are loaded.
                var commentsWithError = db.Table<DBComment>().Where(x => x.RecordNum == recordNum && x.IsError == true)?.ToList();
                if (commentsWithError != null && commentsWithError?.Count > 0)
                {
                    // All loaded comments share one RecordNum, so grouping gives a single group,
                    // and its first item is the newest error comment by DateFollow. Example: error
                    // comments dated on day 3 and day 5 leave only the day 5 one here.
                    var commentOrderByDate = commentsWithError.OrderByDescending(x => x.DateFollow).GroupBy(x => x.RecordNum).Select(group => group.First()).ToList();
     
                    foreach (var comment in commentOrderByDate)
                    {
                        // Removes every comment of that RecordNum, including comments not marked
                        // as errors.
                        db.Execute("DELETE FROM Comment WHERE RecordNum = ?", new object[] { comment.RecordNum });
                        // Flags the work and stores the newest error date, formatted as text by
                        // Common.FormatFullDateDataBase.
                        db.Execute("UPDATE SaleWork SET IsCommitmentError = 1, CommitmentDateError = ? WHERE RecordNum = ?", new object[] { Common.FormatFullDateDataBase(comment.DateFollow), comment.RecordNum });
                    }

                }
                else
                {
                    // With no error comments left, the flag is reset to 0 and the date to NULL, so
                    // a work flagged earlier is cleared.
                    db.Execute("UPDATE SaleWork SET IsCommitmentError = 0, CommitmentDateError = NULL WHERE RecordNum = ?", new object[] { recordNum });
                }
                
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Updates all works in one transaction. If UpdateAll throws, it rolls the whole
        /// transaction back itself, so no work of the batch is written and none is left open.
        /// </summary>
        public void UpdateSaleWork(List<DBSaleWork> sales)
        {
            try
            {
                // The whole batch is written inside one explicit transaction on this connection.
                db.BeginTransaction();
                db.UpdateAll(sales);
                // The commit runs only after UpdateAll has returned for every sale in the list.
                db.Commit();
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }
    }
}
