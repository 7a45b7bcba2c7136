using System;

namespace CRM.Models
{
    public class WSProyect
    {
        /// <summary>
        /// Unique index on the project id; a second insert with the same id fails.
        /// </summary>
        [SQLite.Unique]
        public int Id { get; set; }
        public string Description { get; set; }
        public short Order { get; set; }
        public bool Active { get; set; }
    }

    [SQLite.Table("DBProyect")]
    public class DBProyect : WSProyect
    {
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// The row's id under the name the closing screen uses.
        /// </summary>
        [SQLite.Ignore]
        public int LocalId { get => Id; set => Id = value; }
    }
}
