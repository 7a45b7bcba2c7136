using System;
using SQLite;

namespace CRM.Models
{
    /// <summary>
    /// A currency (its prefix, e.g. USD). The service sends none, so the table stays empty and a
    /// client's sale order keeps its default.
    /// </summary>
    [Table("DBCurrency")]
    public class DBCurrency
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Prefix { get; set; }
    }

    /// <summary>
    /// The exchange rate of a currency into another, with the days it holds.
    /// </summary>
    [Table("DBExchangeRate")]
    public class DBExchangeRate
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int CurrencyId { get; set; }
        public int ToCurrencyId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
