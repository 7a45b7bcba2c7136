using SQLite;
using System;
using CRM.Services;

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
        public int ClientTypeId { get; set; }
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
        /// The client under the names the opportunity screens use; its code (mega number) is also
        /// its record number in the sales system.
        /// </summary>
        [Ignore]
        public int Id { get => ClientId; set => ClientId = value; }
        [Ignore]
        public string Name { get => ClientName; set => ClientName = value; }
        [Ignore]
        public string Phone { get => PhoneNum; set => PhoneNum = value; }
        [Ignore]
        public string ClientCode { get => SelvinixId; set => SelvinixId = value; }
        [Ignore]
        public string RecordNum { get => SelvinixId; set => SelvinixId = value; }
        [Ignore]
        public string RecordNumFormat { get => SelvinixId.ToTitleListSeg(); set => SelvinixId = value; }
        [Ignore]
        public int ReportedByUserId { get => int.TryParse(VendedorId, out var id) ? id : 0; set => VendedorId = value.ToString(); }

        /// <summary>
        /// The client's contact (kept in DBContact).
        /// </summary>
        [Ignore]
        public string Contact { get; set; }

        /// <summary>
        /// The client as the new-opportunity screen reads it: its code, its division (its market),
        /// its currency's id (the service sends the currency's code only, so none: 0) and whether
        /// it is a prospect.
        /// </summary>
        [Ignore]
        public string MegaId { get => SelvinixId; set => SelvinixId = value; }
        [Ignore]
        public int DivisionId { get => MarketId; set => MarketId = value; }
        [Ignore]
        public int Currency { get; set; }
        [Ignore]
        public bool Prospect { get; set; }

        /// <summary>
        /// The client's id under the name the searches use.
        /// </summary>
        [Ignore]
        public int id => ClientId;
    }
}
