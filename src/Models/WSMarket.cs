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
        [SQLite.Ignore]
        public string NAME => MarketDesc;
        [SQLite.Ignore]
        public string MarketID => MarketId.ToString();
        [SQLite.Ignore]
        public string ID => MarketID;
        [SQLite.Ignore]
        public string Name => MarketDesc;
        /// <summary>
        /// The market's code in the sales system, sent with the report filter.
        /// </summary>
        [SQLite.Ignore]
        public string SubmissionID => SelvinixId;
        /// <summary>
        /// The filter page lists only markets whose LINKED is 0; the service sends no link, so it
        /// stays 0.
        /// </summary>
        [SQLite.Ignore]
        public int LINKED { get; set; }
        /// <summary>
        /// Whether the market is among those chosen for the wallet report's filter.
        /// </summary>
        [SQLite.Ignore]
        public bool SelectedMarketId { get; set; }
    }
}
