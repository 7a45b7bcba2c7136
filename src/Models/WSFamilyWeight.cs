/*
 * Describes a family's weights: WSFamilyWeight holds the fields, and DBFamilyWeight stores them in
 * table DBFamilyWeight with a LastUpdate time. FamilyId points at a family's Id.
 */
using System;
using SQLite;

namespace CRM.Models
{
    public class WSFamilyWeight
    {
        #region Atributos
        int id;
        int familyId;
        int weight;
        bool active;
        #endregion
        #region Propriedades
        /// <summary>
        /// Id is unique, so inserting a repeated Id fails. FamilyId is not unique, so one family
        /// can have many weights.
        /// </summary>
        [Unique]
        public int Id { get => id; set => id = value; }
        public int FamilyId { get => familyId; set => familyId = value; }
        public int Weight { get => weight; set => weight = value; }
        public bool Active { get => active; set => active = value; }
        #endregion
    }

    [Table("DBFamilyWeight")]
    public class DBFamilyWeight : WSFamilyWeight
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
