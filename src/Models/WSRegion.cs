using System;

namespace CRM.Models
{
    public class WSRegion
    {
        /// <summary>
        /// Unique index on the region id; MarketId links the region to a market.
        /// </summary>
        [SQLite.Unique]
        public int RegionId { get; set; }
        public int MarketId { get; set; }
        public string SelvinixId { get; set; }
        public string RegionDesc { get; set; }
        public int ManagerId { get; set; }
    }

    [SQLite.Table("DBRegion")]
    public class DBRegion : WSRegion
    {
        /// <summary>
        /// Time this region was last copied from the service.
        /// </summary>
        public DateTime LastSync { get; set; }

        /// <summary>
        /// The region's id and name under the names the report filters use.
        /// </summary>
        [SQLite.Ignore]
        public int Id { get => RegionId; set => RegionId = value; }
        [SQLite.Ignore]
        public string Description { get => RegionDesc; set => RegionDesc = value; }
        [SQLite.Ignore]
        public string Name => RegionDesc;
        [SQLite.Ignore]
        public string NAME => RegionDesc;
        [SQLite.Ignore]
        public string RegionID => RegionId.ToString();
        /// <summary>
        /// Whether the region is among those chosen for the wallet report's filter.
        /// </summary>
        [SQLite.Ignore]
        public bool SelectedRegionId { get; set; }
        [SQLite.Ignore]
        public string ID => RegionID;
        [SQLite.Ignore]
        public int RegionManager => ManagerId;
        [SQLite.Ignore]
        public string RegionName => RegionDesc;
    }
}
