using SQLite;

namespace CRM.Services
{
    public partial class DBHelper
    {
        /// <summary>
        /// The app's one SQLite connection, for the readers of the local tables.
        /// </summary>
        public SQLiteConnection Connection => db;

        public void CheckPoint()
        {
            db.ExecuteScalar<int>("PRAGMA wal_checkpoint(FULL)");
        }
    }
}
