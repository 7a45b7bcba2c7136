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
}
