using CRM.Services;
using SQLite;

namespace CRM.Helpers
{
    /// <summary>
    /// The app's one SQLite connection (DBHelper's), as the sales work screens use it.
    /// </summary>
    public class DataBase
    {
        public static DataBase Instance { get; } = new DataBase();

        public static SQLiteConnection object_connection => Instance.Connection;

        public SQLiteConnection Connection => DBHelper.Database.Connection;

        public int Update(object row)
        {
            return Connection.Update(row);
        }
    }
}
