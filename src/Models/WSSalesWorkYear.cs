/*
 * Describes one sales-work record as the service sends it and as it is stored in the SalesWorkYear
 * table, where the stored copy adds its sync time and the prospect and quote volumes. Members
 * marked SQLite.Ignore are not columns; they give the report its names and counts, and
 * CreationDate and MonthName are worked out from Year and Month.
 */
using System;

namespace CRM.Models
{
    public class WSSalesWorkYear
    {
        public int Year { get; set; }
        public int Month { get; set; }
        /// <summary>
        /// Stored under the column SaleWork_IdMarket rather than the property's name; the region id
        /// below likewise goes to SaleWork_IdRegion.
        /// </summary>
        [SQLite.Column("SaleWork_IdMarket")]
        public string MarketMegaId { get; set; }
        [SQLite.Column("SaleWork_IdRegion")]
        public string RegionMegaId { get; set; }
        public string RegionName { get; set; }
        public string RecordNum { get; set; }
        public int ClientId { get; set; }
        public int ClientMegaId { get; set; }
        public string ClientName { get; set; }
        public int VendorId { get; set; }
        public int VendorMegaId { get; set; }
        public string VendorName { get; set; }
        public int SalesTypeId { get; set; }
        public int Volumn { get; set; }
    }

    [SQLite.Table("SalesWorkYear")]
    public class DBSalesWorkYear : WSSalesWorkYear
    {
        public DateTime LastSynced { get; set; }
        public int ProspectVolumn { get; set; }
        public int QuoteVolumn { get; set; }

        [SQLite.Ignore]
        public string TotalVolumnStr { get; }

        [SQLite.Ignore]
        public string ProspectVolumnStr { get; }

        [SQLite.Ignore]
        public string QuoteVolumnStr { get; }

        /// <summary>
        /// A row of the sales-work report: the month of one vendor, region or market, with the
        /// volumes of its records by sales type (1 a qualified prospect, 2 a quote, 3 not
        /// interested) and the id the detail opens with ("vendor,region,market", the others empty).
        /// </summary>
        [SQLite.Ignore]
        public string Vendor { get => VendorName; set => VendorName = value; }
        [SQLite.Ignore]
        public string Region { get => RegionName; set => RegionName = value; }
        [SQLite.Ignore]
        public string MarketName { get; set; }
        [SQLite.Ignore]
        public int QualifiedProspecs { get; set; }
        [SQLite.Ignore]
        public int Quotes { get; set; }
        [SQLite.Ignore]
        public int NotInterested { get; set; }
        [SQLite.Ignore]
        public string IdVendorRegionMarket { get; set; }
        /// <summary>
        /// The day is always 1, and Month must be 1 to 12, or the DateTime constructor throws, so
        /// reading it on a row still holding Month 0 fails. Setting it keeps only the year and
        /// month, so any day in May of a year stores that year and 5.
        /// </summary>
        [SQLite.Ignore]
        public DateTime CreationDate { get => new DateTime(Year, Month, 1); set { Year = value.Year; Month = value.Month; } }
        /// <summary>
        /// Month name in the current culture, so the text follows the device's language.
        /// </summary>
        [SQLite.Ignore]
        public string MonthName => System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Month);
    }
}
