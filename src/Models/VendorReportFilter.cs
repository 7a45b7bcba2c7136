namespace CRM.Models
{
    /// <summary>
    /// What the report filters hand to the report they open: the month and year, and the ids of
    /// the chosen vendor, region and market ("" for none).
    /// </summary>
    public class VendorReportFilter
    {
        public int Month { get; set; }
        public int Year { get; set; }
        public string VendorId { get; set; }
        public string RegionId { get; set; }
        public string MarketId { get; set; }
        public string SubmissionId { get; set; }
    }
}
