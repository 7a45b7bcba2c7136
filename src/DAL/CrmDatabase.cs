using CRM.Services;

namespace CRM.Dal
{
    /// <summary>
    /// The app's local database as the screens read it (App.Database).
    /// </summary>
    public class CrmDatabase
    {
        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;
    }
}
