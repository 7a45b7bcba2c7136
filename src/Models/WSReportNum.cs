namespace CRM.Models
{
    public class WSReportNum
    {
        public string ReportValue { get; set; }
    }

    /// <summary>
    /// Stored copy with no extra columns and no key attribute.
    /// </summary>
    [SQLite.Table("DBReportNum")]
    public class DBReportNum : WSReportNum{}
}
