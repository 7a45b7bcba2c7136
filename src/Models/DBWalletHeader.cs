using System;

namespace CRM.Models
{
    /// <summary>
    /// The heading of the wallet report for one region or market: its name, its wallet total and
    /// the time of its data (built from the stored wallet rows by CRM.Logic.Client.GetItem).
    /// </summary>
    public class DBWalletHeader
    {
        public DateTime? DataCreation { get; set; }
        public string RegionName { get; set; }
        public string MarketName { get; set; }
        public string TitleTotalWalletRegion { get; set; }
        public string TitleTotalWalletMarket { get; set; }
    }
}
