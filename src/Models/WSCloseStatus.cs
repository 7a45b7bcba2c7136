using System;
using SQLite;

namespace CRM.Models
{
    /// <summary>
    /// Lookup list entry with display order and active flag, unique by Id.
    /// </summary>
    public class WSCloseStatus
    {
        [Unique]
        public int Id { get; set; }
        public string Description { get; set; }
        public short Order { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// The status value a sales work closed with this status takes.
        /// </summary>
        public int ConquestStatusValue { get; set; }
        /// <summary>
        /// The reason a sale closed with this status is given, and whether it records what won it.
        /// </summary>
        public int CloseReasonId { get; set; }
        public bool Gains { get; set; }
    }

    /// <summary>
    /// Stored copy of the close status list, with the time of its last local update.
    /// </summary>
    [Table("DBCloseStatus")]
    public class DBCloseStatus : WSCloseStatus
    {
        DateTime dateTime;
        public DateTime LastUpdate { get => dateTime; set => dateTime = value; }

        /// <summary>
        /// The row's id under the name the closing screen uses.
        /// </summary>
        [Ignore]
        public int LocalId { get => Id; set => Id = value; }
    }
}
