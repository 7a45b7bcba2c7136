namespace CRM.Models
{
    public class WSReportNum
    {
        public string ReportValue { get; set; }
    }

    /// <summary>
    /// Stored copy, keyed by its number (Name), so the same number is kept once.
    /// </summary>
    [SQLite.Table("ReportNum")]
    public class DBReportNum : WSReportNum
    {
        [SQLite.PrimaryKey]
        public string Name { get => ReportValue; set => ReportValue = value; }
    }
}
