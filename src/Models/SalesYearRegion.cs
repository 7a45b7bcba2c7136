/*
 * Holds one region's sales goal and sales for a year and month. WSSalesYearRegion carries the
 * values as received, and DBSalesYearRegion stores them in the SalesYearRegion table with a local
 * key and a sync time. Its [Ignore] members are never stored: they are money strings from
 * ToMoney("es") and other names over the stored values, computed on each read.
 */
using System;
using SQLite;
using CRM.Services;

namespace CRM.Models
{
    public class WSSalesYearRegion
    {
        public string MarketId { set; get; }
        public string RegionId { set; get; }
        public string RegionName { set; get; }
        public int Year { set; get; }
        public int Month { set; get; }
        public decimal TotalGoal { set; get; }
        public decimal TotalSale { set; get; }
        /// <summary>
        /// Stored as received. Nothing here derives it from TotalGoal and TotalSale, so it can
        /// disagree with them.
        /// </summary>
        public decimal Difference { set; get; }
        /// <summary>
        /// The ids of the accountant, vendor accountant and sale accountant in charge of the row.
        /// </summary>
        public int DistributorID { get; set; }
        public int VendorAssignerID { get; set; }
        public int UserID { get; set; }
    }

    [Table("SalesYearRegion")]
    public class DBSalesYearRegion : WSSalesYearRegion
    {
        /// <summary>
        /// SQLite assigns this local key on insert. No unique index covers region, year and month,
        /// so inserting the same month twice makes two rows.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { set; get; }
        public DateTime LastSynced { get; set; }

        [Ignore]
        public string TotalGoalToStr { get { return TotalGoal.ToMoney("es"); } }
        [Ignore]
        public string TotalSaleToStr { get { return TotalSale.ToMoney("es"); } }

        /// <summary>
        /// The row under the names the sales report uses.
        /// </summary>
        [Ignore]
        public DateTime LastSync { get => LastSynced.MonthSync(Year, Month); set => LastSynced = value; }
        [Ignore]
        public decimal Goal => TotalGoal;
        [Ignore]
        public decimal Gross => TotalSale;
        [Ignore]
        public string RegionID => RegionId;
    }
}
