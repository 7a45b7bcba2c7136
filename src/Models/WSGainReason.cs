/*
 * Describes gain reason catalog rows: WSGainReason holds id, description, order and active flag,
 * and DBGainReason stores them in table DBGainReason with a LastUpdate time.
 */
using System;
using SQLite;

namespace CRM.Models
{
    public class WSGainReason
    {
        #region Atributos
        int id;
        string description;
        short order;
        bool active;

        #endregion
        #region Propriedades
        /// <summary>
        /// Id is unique, so inserting a repeated Id fails. Order and Active are stored as given,
        /// and nothing here sorts or filters by them.
        /// </summary>
        [Unique]
        public int Id { get => id; set => id = value; }
        public string Description { get => description; set => description = value; }
        public short Order { get => order; set => order = value; }
        public bool Active { get => active; set => active = value; }
        #endregion
    }

    [Table("DBGainReason")]
    public class DBGainReason : WSGainReason
    {
        DateTime dateTime;
        public DateTime LastUpdate { get => dateTime; set => dateTime = value; }

        /// <summary>
        /// The row's id under the name the closing screen uses.
        /// </summary>
        [Ignore]
        public int MEGA_ID { get => Id; set => Id = value; }
    }
}
