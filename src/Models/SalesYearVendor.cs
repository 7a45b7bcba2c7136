/*
 * Holds one vendor's sales goal and sales for a year and month within a region. WSSalesYearVendor
 * carries the values as received, and DBSalesYearVendor stores them in the SalesYearVendor table
 * with a local key and a sync time. Its [Ignore] members are computed on each read and never
 * stored: money strings from ToMoney("es"), plus Goal, Gross, VendorID and LastSync over the
 * stored values.
 */
using System;
using SQLite;
using CRM.Services;

namespace CRM.Models
{
    public class WSSalesYearVendor
    {
        public string VendorId { set; get; }
        public string RegionId { set; get; }
        public string VendorName { set; get; }
        public int Year { set; get; }
        public int Month { set; get; }
        public decimal TotalGoal { set; get; }
        public decimal TotalSale { set; get; }
        /// <summary>
        /// Kept as received and never recomputed from TotalGoal and TotalSale.
        /// </summary>
        public decimal Difference { set; get; }
        /// <summary>
        /// The ids of the accountant, vendor accountant and sale accountant in charge of the row.
        /// </summary>
        public int DistributorID { get; set; }
        public int VendorAssignerID { get; set; }
        public int UserID { get; set; }
    }

    [Table("SalesYearVendor")]
    public class DBSalesYearVendor : WSSalesYearVendor
    {
        /// <summary>
        /// SQLite assigns this local key on insert. Nothing enforces one row per vendor and month.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { set; get; }
        public DateTime LastSynced { get; set; }

        [Ignore]
        public string TotalGoalToString { get { return TotalGoal.ToMoney("es"); } }
        [Ignore]
        public string TotalSaleToString { get { return TotalSale.ToMoney("es"); } }

        /// <summary>
        /// The row under the names the sales report uses.
        /// </summary>
        [Ignore]
        public DateTime LastSync { get => LastSynced.MonthSync(Year, Month); set => LastSynced = value; }
        [Ignore]
        public decimal Goal => TotalGoal;
        [Ignore]
        public decimal Gross => TotalSale;
        /// <summary>
        /// This differs from the stored VendorId only in case. It is read-only and never becomes a
        /// column.
        /// </summary>
        [Ignore]
        public string VendorID => VendorId;
    }
}
