using System;
using System.Collections.Generic;
using SQLite;

namespace CRM.Models
{
    /// <summary>
    /// Product family lookup entry, unique by Id, with a display order held as a short.
    /// </summary>
    public class WSFamily
    {
        #region Atributos
        int id;
        string description;
        short order;
        bool active;
        #endregion

        #region Propriedades
        [Unique]
        public int Id { get => id; set => id = value; }
        public string Description { get => description; set => description = value; }
        public short Order { get => order; set => order = value; }
        public bool Active { get => active; set => active = value; }
        #endregion
    }

    /// <summary>
    /// Stored copy of the family list; LastUpdate records when this row was last written locally.
    /// </summary>
    [Table("DBFamily")]
    public class DBFamily : WSFamily
    {
        DateTime dateTime;
        public DateTime LastUpdate { get => dateTime; set => dateTime = value; }

        /// <summary>
        /// The row's id under the name the closing screen uses.
        /// </summary>
        [Ignore]
        public int LocalId { get => Id; set => Id = value; }

        /// <summary>
        /// The family's weights (stored in DBFamilyWeight), as the new-opportunity screen offers them.
        /// </summary>
        [Ignore]
        public List<DBFamilyWeight> Weights { get; set; }
    }
}
