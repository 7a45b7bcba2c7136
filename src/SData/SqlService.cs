using CRM.Services;

namespace CRM.SData
{
    /// <summary>
    /// Readers of the local tables.
    /// </summary>
    public static class SqlService
    {
        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;
    }
}
