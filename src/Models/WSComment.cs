using System;
using System.Collections.Generic;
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
        /// Ignore keeps this computed text out of the table; the hour is 24-hour.
        /// </summary>
        [Ignore]
        public string CreatedDateStr { get => created.ToString("yyyy/MM/dd HH:mm"); }
        #endregion

        #region Upload (UpdateComments)
        /// <summary>
        /// The fields of the comment upload: the record (report number) and its comments in list.
        /// </summary>
        [Ignore]
        public string consecutiveItemNumber { get => recordNum; set => recordNum = value; }
        [Ignore]
        public string comment { get => message; set => message = value; }
        [Ignore]
        public DateTime date { get => created; set => created = value; }
        [Ignore]
        public string time { get => created.ToString("HH:mm"); }
        [Ignore]
        public string first { get; set; }
        [Ignore]
        public int consecutiveCom { get; set; }
        [Ignore]
        public bool isRecord { get; set; }
        [Ignore]
        public DateTime dateRegistry { get; set; }
        [Ignore]
        public string movement { get; set; }
        [Ignore]
        public string email { get; set; }
        [Ignore]
        public List<WSComment> list { get; set; } = new List<WSComment>();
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
        public bool IsError { get; set; }
        public DateTime DateFollow { get; set; }
        /// <summary>
        /// A comment written here: valid to send until the service has it (Sync).
        /// </summary>
        public bool IsValid { get; set; }
        public string Guid { get; set; }
        public string UpdateBy { get; set; }
        /// <summary>
        /// The author's supervisor code.
        /// </summary>
        public string Supervisor { get; set; }
        [Ignore]
        public string Text { get => Message; set => Message = value; }
        [Ignore]
        public DateTime Datecreated { get => Created; set => Created = value; }
        [Ignore]
        public string vendedor_code { get => CreatedBy.ToString(); set => CreatedBy = int.TryParse(value, out var id) ? id : 0; }
        [Ignore]
        public DateTime UpdateDate { get => LastUpdate; set => LastUpdate = value; }

        /// <summary>
        /// The comment as an upload record of its report number.
        /// </summary>
        public WSComment ToWsComment()
        {
            return new WSComment { consecutiveItemNumber = RecordNum, dateRegistry = LastUpdate, list = { this } };
        }

        /// <summary>
        /// Marks the comment as on the service.
        /// </summary>
        public DBComment Sync()
        {
            Synced = true;
            IsValid = false;
            return this;
        }
    }
}
