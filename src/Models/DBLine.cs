using System;

namespace CRM.Models
{
    /// <summary>
    /// Local copy of a line; WSLine is declared elsewhere, this adds only the sync time.
    /// </summary>
    [SQLite.Table("DBLine")]
    public class DBLine : WSLine
    {
        public DateTime LastUpdate { get; set; }

        [SQLite.Ignore]
        public string Name { get => Description; set => Description = value; }
    }
}
