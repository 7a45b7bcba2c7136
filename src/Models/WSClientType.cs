using System;
using SQLite;

namespace CRM.Models
{
    /// <summary>
    /// Lookup list entry; Order is a short, so values above 32767 do not fit.
    /// </summary>
    public class WSClientType
    {
        [Unique]
        public int Id { get; set; }
        public string Description { get; set; }
        public short Order { get; set; }
        public bool Active { get; set; }
    }

    /// <summary>
    /// Only the stored copy carries LastUpdate; the base type matches the received shape.
    /// </summary>
    [Table("DBClientType")]
    public class DBClientType : WSClientType
    {
        DateTime dateTime;
        public DateTime LastUpdate { get => dateTime; set => dateTime = value; }

        /// <summary>
        /// The row's id under the name the closing screen uses.
        /// </summary>
        [Ignore]
        public int LocalId { get => Id; set => Id = value; }

        /// <summary>
        /// Two rows of the same client type are the same type (a picker finds a row read apart).
        /// </summary>
        public override bool Equals(object obj) => obj is DBClientType other && other.Id == Id;

        public override int GetHashCode() => Id;
    }
}
