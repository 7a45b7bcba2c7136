using System.Collections.Generic;
using System.Linq;
using CRM.Models;
using CRM.Services;

namespace CRM.SData
{
    /// <summary>
    /// Readers of the local tables.
    /// </summary>
    public static class SqlService
    {
        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        /// <summary>
        /// Every stored vendor.
        /// </summary>
        public static SQLite.TableQuery<DBVendor> GetVendor()
        {
            return Db.Table<DBVendor>();
        }

        /// <summary>
        /// The stored client with that code (mega number), with its line and contact.
        /// </summary>
        public static List<ClientRow> GetClientById(string megaId)
        {
            return Db.Query<ClientRow>(
                "SELECT c.ClientName AS NAME, c.Line AS LINK, c.Email AS EMAIL, c.PhoneNum AS PHONE, t.ContactName AS CONTACT, c.ClientId AS LocalId, c.ClientTypeId AS CLIENT_TYPE_ID " +
                "FROM DBClient c LEFT JOIN DBContact t ON t.ClientId = c.ClientId WHERE c.SelvinixId = ?", megaId);
        }

        public static DBClientType GetClientTypeById(int? id)
        {
            return Db.Table<DBClientType>().FirstOrDefault(t => t.Id == id);
        }

        /// <summary>
        /// The order document number in use in the series (the control id), as text.
        /// </summary>
        public static string GetWorkLastRecord(string serie)
        {
            return Settings.IDControl.ToString();
        }

        /// <summary>
        /// The last closing number of the series the service has (the highest order number of
        /// the user's sales work downloaded closed), 0 when none.
        /// </summary>
        public static int GetCloseLastRecord(string serie)
        {
            return SyncedClosings().Select(s => s.SaleOrder ?? 0).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// That last closing's document, as "series-number".
        /// </summary>
        public static string GetWorkLastRecordRes(string serie)
        {
            return serie + "-" + GetCloseLastRecord(serie);
        }

        static IEnumerable<DBSaleWork> SyncedClosings()
        {
            var user = Settings.UserId;
            return Db.Table<DBSaleWork>().Where(s => s.UserId == user && s.Synced && s.CloseDate != null).ToList();
        }

        /// <summary>
        /// The stored wallet rows (the service's view of the user's own wallet, named by the
        /// warehouse series and view) by client name, each with its client's email, phone, mega id
        /// and line.
        /// </summary>
        public static IEnumerable<DBWallet> ViewClientWallet(string whSerie, string viewName)
        {
            var clients = Db.Table<DBClient>().ToList().ToDictionary(c => c.ClientId);
            var wallet = Db.Table<DBWallet>().OrderBy(w => w.ClienteName).ToList();
            foreach (var row in wallet)
                if (clients.TryGetValue(row.ClienteId, out var client))
                {
                    row.EMAIL = client.Email ?? "";
                    row.PHONE = client.PhoneNum ?? "";
                    row.MEGA_ID = client.SelvinixId ?? "";
                    row.LINE = client.Line ?? "";
                }
            return wallet;
        }
    }

    /// <summary>
    /// A client as the closing screen reads it.
    /// </summary>
    public class ClientRow
    {
        public string NAME { get; set; }
        public string LINK { get; set; }
        public string EMAIL { get; set; }
        public string PHONE { get; set; }
        public string CONTACT { get; set; }
        public int LocalId { get; set; }
        public int? CLIENT_TYPE_ID { get; set; }
    }
}
