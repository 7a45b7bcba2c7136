namespace CRM.Helpers
{
    /// <summary>
    /// The role names the server sends (Settings.UserRoleName), the sales-work reports and their texts.
    /// </summary>
    public static class Constants
    {
        public const string SalesManager = "SalesManager";
        public const string RegionalManager = "RegionalManager";
        public const string MarketingRep = "MarketingRep";
        public const string Markets = "Markets";

        /// <summary>
        /// The sales-work reports: of every vendor, of the user's region, of the user's market.
        /// </summary>
        public const string ReportSalesByVendor = "ReportSalesByVendor";
        public const string ReportSalesByRegion = "ReportSalesByRegion";
        public const string ReportSalesByMarket = "ReportSalesByMarket";

        public const string LastUpdate = "Last update:";

        /// <summary>
        /// The charts the sales-work detail is opened from.
        /// </summary>
        public const string SalesbyCharts = "SalesbyCharts";
    }
}
