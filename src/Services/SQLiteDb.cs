using System;
using System.Threading.Tasks;
using CRM.Models;

namespace CRM.Services
{
    /// <summary>
    /// Writes the app's log (the DBLog table).
    /// </summary>
    public class SQLiteDb : IDisposable
    {
        /// <summary>
        /// Keeps the message with its level (1 a failure, 4 a command); false when it could not.
        /// </summary>
        public Task<bool> WriteDBlog(string message, int level)
        {
            try
            {
                DBHelper.Database.Connection.Insert(new DBLog { IdUsuario = Settings.UserName, Modulo = "App", Descripcion = message, Nivel = level });
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
                return Task.FromResult(false);
            }
        }

        public void Dispose()
        {
        }
    }
}
