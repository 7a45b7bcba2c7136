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

        /// <summary>
        /// The market's id and name under the names the report filters use.
        /// </summary>
        [SQLite.Ignore]
        public int Id { get => MarketId; set => MarketId = value; }
        [SQLite.Ignore]
        public string Description { get => MarketDesc; set => MarketDesc = value; }
    }
}
