using System;
using SQLite;

namespace CRM.Models
{
    public class WSUser
    {
        /// <summary>
        /// Both keys get separate unique indexes in the local table, so inserting a second row with
        /// the same PersonId or SelvinixId fails.
        /// </summary>
        [Unique]
        public int PersonId { set; get; }
        [Unique]
        public string SelvinixId { set; get; }
        public string Username { set; get; }
        public string PersonName { set; get; }
        public string Email { set; get; }
        public string RoleId { set; get; }
        public string RoleName { set; get; }
        public int RegionId { set; get; }
        public string RegionName { set; get; }
        public int MercadoId { set; get; }
        public string MercadoName { set; get; }
        public Boolean ActiveFlag { set; get; }
    }

    /// <summary>
    /// Maps the user record to the DBVendor table; LastUpdate is the only column added locally.
    /// </summary>
    [Table("DBVendor")]
    public class DBVendor : WSUser
    {
        public DateTime LastUpdate { set; get; }

        /// <summary>
        /// The vendor's id and name under the names the report filters use.
        /// </summary>
        [Ignore]
        public int Id { get => PersonId; set => PersonId = value; }
        [Ignore]
        public string Description { get => PersonName; set => PersonName = value; }
        [Ignore]
        public string NAME => PersonName;
        [Ignore]
        public string VendorID => PersonId.ToString();

        /// <summary>
        /// The person as the new-opportunity screen reads it: its name, its code with the service
        /// and the kind of task its activities take (the service sends none: 0).
        /// </summary>
        [Ignore]
        public string Name => PersonName;
        [Ignore]
        public string RfcStr => SelvinixId;
        [Ignore]
        public int Typetask { get; set; }
        [Ignore]
        public string ID => VendorID;
        /// <summary>
        /// The user's prototype and attribute (role id and name), e.g. "AG Agent" for a vendor.
        /// </summary>
        [Ignore]
        public string FirstName => $"{RoleId} {RoleName}";
    }
}
