using System;
using SQLite;
namespace CRM.Models
{
    public class WSComment
    {
        #region Atributos
        string recordNum;
        string message;
        DateTime created;
        int createdBy;
        bool active;
        #endregion

        #region Propriedades
        public string RecordNum { get => recordNum; set => recordNum = value; }

        public string Message { get => message; set => message = value; }
        public DateTime Created { get => created; set => created = value; }

        
        public int CreatedBy { get => createdBy; set => createdBy = value; }
        public bool Active { get => active; set => active = value; }
        /// <summary>
        /// Ignore keeps this computed text out of the table; "hh" is 12-hour with no AM/PM, so
        /// 14:05 shows as 02:05.
        /// </summary>
        [Ignore]
        public string CreatedDateStr { get => created.ToString("yyyy/MM/dd hh:mm"); }
        #endregion
    }

    /// <summary>
    /// Local comment row; Id is generated locally and Synced marks whether it has been sent.
    /// </summary>
    [Table("DBComment")]
    public class DBComment: WSComment
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Links the comment to the local sale row by its local id rather than by the report
        /// number.
        /// </summary>
        public int SaleLocalId { get; set; }
        public DateTime LastUpdate { get; set; }
        public bool Synced { get; set; }
    }
}
