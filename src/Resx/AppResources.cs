namespace CRM.Resx
{
    /// <summary>
    /// The app's texts.
    /// </summary>
    public static class AppResources
    {
        public static string Reports_ReportSummary => "Report summary";
        public static string January => "January";
        public static string February => "February";
        public static string March => "March";
        public static string April => "April";
        public static string May => "May";
        public static string June => "June";
        public static string July => "July";
        public static string August => "August";
        public static string September => "September";
        public static string October => "October";
        public static string November => "November";
        public static string December => "December";
        public static string ByTeam => "By team";
        public static string ByRegion => "By region";
        public static string Wallet => "Wallet";
        public static string WalletByRegion => "Wallet by region";
        public static string Apply => "Apply";
    }
}
