using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using SQLite;

namespace CRM.Services
{
    public static class SQLiteExtensions
    {
        static readonly ConcurrentDictionary<Type, Type> storedTypes = new ConcurrentDictionary<Type, Type>();

        /// <summary>
        /// Stores each downloaded row (a WS* object) as a row of its DB* table, replacing the row
        /// with the same key (a table keyed by a local counter gets a new row), all in one
        /// transaction. Returns the number of rows stored.
        /// </summary>
        public static int InsertOrReplaceAll(this SQLiteConnection db, IEnumerable rows)
        {
            int count = 0;
            db.RunInTransaction(() =>
            {
                foreach (var row in rows)
                {
                    var type = StoredType(row.GetType());
                    count += db.GetMapping(type).PK?.IsAutoInc == true
                        ? db.Insert(ToStored(row), type)
                        : db.InsertOrReplace(ToStored(row), type);
                }
            });
            return count;
        }

        /// <summary>
        /// The table type of a downloaded type: the class that derives from it (WSClient gives
        /// DBClient, WSUser gives DBVendor); a DB* type is its own.
        /// </summary>
        static Type StoredType(Type type) => storedTypes.GetOrAdd(type, t =>
            t.Assembly.GetTypes().SingleOrDefault(s => s.BaseType == t) ?? t);

        /// <summary>
        /// A copy of the row as its table type, with its time of download, marked as in step with
        /// the service.
        /// </summary>
        static object ToStored(object row)
        {
            var type = StoredType(row.GetType());
            if (type == row.GetType())
                return row;
            var stored = Activator.CreateInstance(type);
            foreach (var p in row.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetCustomAttribute<IgnoreAttribute>() == null))
                p.SetValue(stored, p.GetValue(row));
            foreach (var name in new[] { "LastUpdate", "LastSync", "LastSynced", "UltimaActualizacion" })
                type.GetProperty(name, typeof(DateTime))?.SetValue(stored, DateTime.Now);
            type.GetProperty("Synced", typeof(bool))?.SetValue(stored, true);
            return stored;
        }
    }
}
