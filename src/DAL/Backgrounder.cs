using System;
using System.Linq;
using System.Threading.Tasks;
using CRM.Models;
using CRM.Services;

namespace CRM.DAL
{
    /// <summary>
    /// Keeps the local data in step with the CRM service.
    /// </summary>
    public static class Backgrounder
    {
        /// <summary>
        /// Opens the local data (the database and its tables).
        /// </summary>
        public static void LoadAllData()
        {
            _ = DBHelper.Database.Connection;
        }

        /// <summary>
        /// Downloads the user's data into the local tables: clients, contacts, sales work and its
        /// comments, promotions, wallet, vendors and this month's sales, then keeps the time of
        /// this download (Settings.LastUpdate, and the marker About reads). A failed download
        /// keeps neither. An empty user name means the signed-in user.
        /// </summary>
        public static async Task GetRemoteDataAsync(string userName)
        {
            var user = string.IsNullOrEmpty(userName) ? Settings.UserName : userName;
            var password = Settings.UserPass;
            var db = DBHelper.Database;
            try
            {
                db.AddClient(await WebService.GetClients(user, password));
                db.AddContact(await WebService.GetContacts(user, password));
                var works = await WebService.GetSaleWorks(user, password);
                db.AddSalesWork(works);
                var comments = await WebService.GetComments(works.Select(w => w.RecordNum).ToList(), user, password);
                db.Connection.Table<DBComment>().Delete(c => c.Synced);
                db.AddComments(comments);
                var promotions = await WebService.GetPromotions(user, password);
                db.ClearPromotions();
                db.AddPromotion(promotions);
                var wallet = await WebService.GetWallets(user, password);
                db.ClearWallet();
                db.AddWallet(wallet);
                db.AddVendors(await WebService.GetUserInformation(user, password));
                db.AddVendorMonthSale(await WebService.GetVendorSale(user, password, DateTime.Now.Year, DateTime.Now.Month));
                Settings.LastUpdate = DateTime.Now;
                Xamarin.Essentials.Preferences.Set(Settings.LocalOnlyKeyLastDataUpdate, (int)new DateTimeOffset(Settings.LastUpdate).ToUnixTimeSeconds());
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Sends what changed locally and is not on the service yet: sales work, then comments
        /// (one upload record per report number).
        /// </summary>
        public static async void DoRequestPendingChange()
        {
            var db = DBHelper.Database;
            try
            {
                var works = db.Connection.Table<DBSaleWork>().Where(w => !w.Synced).ToList();
                if (works.Count > 0)
                {
                    var results = await WebService.UpdateSaleWorks(works.Cast<WSSaleWork>().ToList(), Settings.UserName, Settings.UserPass);
                    foreach (var work in works.Where(w => results.Any(r => r.UpdatedOK && r.ReportNum == w.RecordNum)))
                    {
                        work.Synced = true;
                        work.SyncedOn = DateTime.Now;
                    }
                    db.UpdateSaleWork(works);
                }

                var comments = db.Connection.Table<DBComment>().Where(c => !c.Synced).ToList();
                if (comments.Count > 0)
                {
                    var records = comments.GroupBy(c => c.RecordNum)
                        .Select(g => new WSComment { consecutiveItemNumber = g.Key, dateRegistry = DateTime.Now, list = g.Cast<WSComment>().ToList() })
                        .ToList();
                    var results = await WebService.UpdateComments(records, Settings.UserName, Settings.UserPass);
                    foreach (var comment in comments.Where(c => results.Any(r => r.UpdatedOK && r.ReportNum == c.RecordNum)))
                        db.UpdateComment(comment.Sync());
                }
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
            }
        }
    }
}
