using System;
using System.Globalization;
using System.IO;
using CRM.Models;
using SQLite;
using Xamarin.Essentials;

namespace CRM.Services
{
    public static class Common
    {
        /// <summary>
        /// The app's one SQLite file, in the app's data folder.
        /// </summary>
        public static string FileName => Path.Combine(FileSystem.AppDataDirectory, "crm.db3");

        public static SQLiteOpenFlags Flags => SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;

        [ThreadStatic]
        static bool reporting;

        /// <summary>
        /// Keeps the error in the DBLog table; an error while keeping it is dropped.
        /// </summary>
        public static void TrySendError(Exception ex)
        {
            if (reporting)
                return;
            reporting = true;
            try
            {
                DBHelper.Database.Connection?.Insert(new DBLog { Modulo = ex.Source, Titulo = ex.GetType().Name, Descripcion = ex.Message, Nivel = 1 });
            }
            catch (Exception)
            {
            }
            finally
            {
                reporting = false;
            }
        }

        public static string FormatFullDateDataBase(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
