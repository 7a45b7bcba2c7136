using System;

namespace CRM.Models
{
    public class WSSalesYearClient
    {
        /// <summary>
        /// Ids arrive as strings here, unlike the integer ids in other sales models.
        /// </summary>
        public string VendorId { get; set; }
        public string ClientId { get; set; }
        public string ClientName { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public decimal TotalSale { get; set; }
        public decimal VendorGoal { get; set; }
        /// <summary>
        /// The ids of the accountant, vendor accountant and sale accountant in charge of the row.
        /// </summary>
        public int DistributorID { get; set; }
        public int VendorAssignerID { get; set; }
        public int UserID { get; set; }
    }
    [SQLite.Table("SalesYearClient")]
    public class DBSalesYearClient : WSSalesYearClient
    {
        /// <summary>
        /// Auto-incremented local key, since the service rows carry no unique id.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id { get; set; }
        public DateTime LastSynced { get; set; }
        [SQLite.Ignore]
        public string TotalSaleToString { get; }

        /// <summary>
        /// The row under the names the sales report uses.
        /// </summary>
        [SQLite.Ignore]
        public DateTime LastSync { get => LastSynced.MonthSync(Year, Month); set => LastSynced = value; }
        [SQLite.Ignore]
        public decimal Goal => VendorGoal;
        [SQLite.Ignore]
        public decimal Gross => TotalSale;
        [SQLite.Ignore]
        public string Name => ClientName;
    }
}
