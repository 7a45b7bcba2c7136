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
        public decimal Difference { set; get; }
    }

    [Table("SalesYearVendor")]
    public class DBSalesYearVendor : WSSalesYearVendor
    {
        [PrimaryKey, AutoIncrement]
        public int Id { set; get; }
        public DateTime LastSynced { get; set; }

        /// <summary>
        /// Computed, not stored, and formatted with the "es" culture.
        /// </summary>
        [Ignore]
        public string TotalGoalToString { get { return TotalGoal.ToMoney("es"); } }
        [Ignore]
        public string TotalSaleToString { get { return TotalSale.ToMoney("es"); } }
    }
}
