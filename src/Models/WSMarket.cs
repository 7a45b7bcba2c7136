using System;

namespace CRM.Models
{
    public class WSMarket
    {
        /// <summary>
        /// Unique index, so storing the same market id twice fails instead of duplicating.
        /// </summary>
        [SQLite.Unique]
        public int MarketId { get; set; }
        public string SelvinixId { get; set; }
        public string MarketDesc { get; set; }
        public int ManagerId { get; set; }
    }

    [SQLite.Table("DBMarket")]
    public class DBMarket : WSMarket
    {
        public DateTime LastSync { get; set; }
    }
}
