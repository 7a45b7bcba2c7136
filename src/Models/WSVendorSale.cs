using System;
using SQLite;

namespace CRM.Models
{
    public class WSVendorSale
    {
        /// <summary>
        /// Vendor, year and month together are unique: one row per vendor and month.
        /// </summary>
        [Indexed(Name = "VendorMonth", Order = 1, Unique = true)]
        public string VendedorId { set; get; }
        [Indexed(Name = "VendorMonth", Order = 2, Unique = true)]
        public int Year { set; get; }
        [Indexed(Name = "VendorMonth", Order = 3, Unique = true)]
        public int Month { set; get; }
        public string VendedorName { set; get; }
        public decimal TotalGoal { set; get; }
        public decimal TotalSale { set; get; }
        public decimal Difference { set; get; }
        public int Id { set; get; }
        public int CompanyId { set; get; }
        /// <summary>
        /// Whether the vendor may take clients of the blacklist.
        /// </summary>
        public bool verify_blacklist_individual_permission { set; get; }

        /// <summary>
        /// The vendor's name, goal and id under the names the service's profile fields use.
        /// </summary>
        [Ignore]
        public string Name { get => VendedorName; set => VendedorName = value; }
        [Ignore]
        public decimal SalesTarget { get => TotalGoal; set => TotalGoal = value; }
        [Ignore]
        public int UserProfileId { get => int.TryParse(VendedorId, out var id) ? id : 0; set => VendedorId = value.ToString(); }
    }

    [Table("DBVendorSale")]
    public class DBVendorSale : WSVendorSale
    {
        public DateTime LastUpdate { set; get; }

        /// <summary>
        /// The month's goal and sales as the home screen reads them.
        /// </summary>
        [Ignore]
        public decimal? SaleGoal { get => TotalGoal; }
        [Ignore]
        public decimal? SaleAmount { get => TotalSale; }
    }
}
