using System;

namespace CRM.Models
{
    /// <summary>
    /// Local copy of a line; WSLine is declared elsewhere, this adds the sync time and the
    /// id's other name.
    /// </summary>
    [SQLite.Table("DBLine")]
    public class DBLine : WSLine
    {
        public DateTime LastUpdate { get; set; }

        [SQLite.Ignore]
        public string Name { get => Description; set => Description = value; }

        /// <summary>
        /// The line's id under the name the line search uses.
        /// </summary>
        [SQLite.Ignore]
        public int LineID => Id;
    }
}
