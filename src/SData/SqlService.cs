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
    }
}
