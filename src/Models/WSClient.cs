using SQLite;
using System;

namespace CRM.Models
{
    /// <summary>
    /// Client record as received; DBClient adds the local timestamp and table name.
    /// </summary>
    public class WSClient
    {
        /// <summary>
        /// Both ClientId and SelvinixId are unique, so inserting a row that repeats either one
        /// fails.
        /// </summary>
        [Unique]
        public int ClientId { get; set; }
        [Unique]
        public string SelvinixId { get; set; }
        public string ClientName { get; set; }
        public string PhoneNum { get; set; }
        public string Email { get; set; }
        public string Address1 { get; set; }
        public string Colony { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string ZipCode { get; set; }
        public string CurrencyCode { get; set; }
        public string VendedorId { get; set; }
        public int RegionId { get; set; }
        public int MarketId { get; set; }
        public string Line { get; set; }
    }

    /// <summary>
    /// The table name is fixed so renaming the class does not move the stored rows.
    /// </summary>
    [Table("DBClient")]
    public class DBClient :WSClient
    {
        DateTime dateTime;
        /// <summary>
        /// LastUpdate stays DateTime.MinValue until it is set.
        /// </summary>
        public DateTime LastUpdate { get => dateTime; set => dateTime = value; }

        /// <summary>
        /// The client's id under the name the searches use.
        /// </summary>
        [Ignore]
        public int id => ClientId;
    }
}
