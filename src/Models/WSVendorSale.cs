using System;
using SQLite;

namespace CRM.Models
{
    public class WSVendorSale
    {
        /// <summary>
        /// Each [Unique] here makes its own single-column index in SQLite-net, so two rows may not
        /// share a Year or a Month on their own.
        /// </summary>
        [Unique]
        public string VendedorId { set; get; }
        [Unique]
        public int Year { set; get; }
        [Unique]
        public int Month { set; get; }
        public string VendedorName { set; get; }
        public decimal TotalGoal { set; get; }
        public decimal TotalSale { set; get; }
        public decimal Difference { set; get; }
    }

    [Table("DBVendorSale")]
    public class DBVendorSale : WSVendorSale
    {
        public DateTime LastUpdate { set; get; }
    }
}
