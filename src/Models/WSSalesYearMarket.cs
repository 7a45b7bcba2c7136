/*
 * Describes a market's monthly goal and sale as the service sends it and as it is stored in the
 * SalesYearMarket table under an auto-numbered Id with its sync time; the ignored members only
 * rename values for the sales report.
 */
using System;

namespace CRM.Models
{
    public class WSSalesYearMarket
    {
        public string MarketId { get; set; }
        public string MarketName { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public decimal TotalGoal { get; set; }
        public decimal TotalSale { get; set; }
        public decimal Difference { get; set; }
    }
    [SQLite.Table("SalesYearMarket")]
    public class DBSalesYearMarket : WSSalesYearMarket
    {
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Set through LastSync too; reading LastSync passes this value through MonthSync with the
        /// row's year and month.
        /// </summary>
        public DateTime LastSynced { get; set; }
        [SQLite.Ignore]
        public string TotalGoalToStr { get; }
        [SQLite.Ignore]
        public string TotalSaleToStr { get; }

        /// <summary>
        /// The row under the names the sales report uses.
        /// </summary>
        [SQLite.Ignore]
        public DateTime LastSync { get => LastSynced.MonthSync(Year, Month); set => LastSynced = value; }
        [SQLite.Ignore]
        public decimal Goal => TotalGoal;
        [SQLite.Ignore]
        public decimal Gross => TotalSale;
        [SQLite.Ignore]
        public string MarketID => MarketId;
    }
}
