using System;
using SQLite;

namespace CRM.Models
{
    /// <summary>
    /// A stage change of a sale (e.g. its closing), kept with who made it.
    /// </summary>
    [Table("DBSaleChange")]
    public class DBSaleChange
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int StageId { get; set; }
        public DateTime? Datefrom { get; set; }
        public int SaleLocalId { get; set; }
        public DateTime Datecreated { get; set; }
        public string vendedor_code { get; set; }
        public string Supervisor { get; set; }
        public int StatusSale { get; set; }
        public DateTime CreatedOnMovil { get; set; }
    }
}
