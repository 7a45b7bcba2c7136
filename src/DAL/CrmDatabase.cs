using System.Threading.Tasks;
using CRM.Models;
using CRM.Services;

namespace CRM.Dal
{
    /// <summary>
    /// The app's local database as the screens read it (App.Database).
    /// </summary>
    public class CrmDatabase
    {
        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        /// <summary>
        /// The stored promotion with the id; null when there is none.
        /// </summary>
        public Task<DBPromotion> GetPromotionAsync(int id)
        {
            var key = id.ToString();
            return Task.FromResult(Db.Table<DBPromotion>().FirstOrDefault(p => p.Identificador == key));
        }

        /// <summary>
        /// Keeps the entry in the log; returns the number of rows added.
        /// </summary>
        public Task<int> SaveLogAsync(DBLog log)
        {
            return Task.FromResult(Db.Insert(log));
        }
    }
}
