/*
 * Fixed English texts of the app, held as compile-time constants; two of them are format strings
 * whose {0} a caller fills.
 */
namespace CRM.Resx
{
    /// <summary>
    /// The app's texts.
    /// </summary>
    public static class AppResources
    {
        /// <summary>
        /// Being const, each value is copied into the code that uses it when that code is compiled,
        /// so a changed text only shows once that code is built again.
        /// </summary>
        public const string Success = "Success";
        public const string Error = "Error";
        public const string Sync = "Sync";
        public const string Save = "Save";
        public const string SearchClient = "Search client";
        public const string SearchLine = "Search line";
        public const string AddLine = "Add line";
        public const string SaleType = "Sale type";
        public const string ProductType = "Product type";
        public const string Volume = "Volume";
        public const string CloseDate = "Close date";
        public const string SaleOrder = "Sale order";
        public const string Specify = "Specify";
        /// <summary>
        /// {0} is a format placeholder, e.g. string.Format with "A-12" gives "The last closing
        /// synced is A-12: sync before closing again".
        /// </summary>
        public const string CloseLastDocumentSyncMsg = "The last closing synced is {0}: sync before closing again";
        public const string Reports_ReportSummary = "Report summary";
        /// <summary>
        /// The twelve month names, in calendar order.
        /// </summary>
        public const string January = "January";
        public const string February = "February";
        public const string March = "March";
        public const string April = "April";
        public const string May = "May";
        public const string June = "June";
        public const string July = "July";
        public const string August = "August";
        public const string September = "September";
        public const string October = "October";
        public const string November = "November";
        public const string December = "December";
        public const string ByTeam = "By team";
        public const string ByRegion = "By region";
        public const string Wallet = "Wallet";
        public const string WalletByRegion = "Wallet by region";
        public const string Apply = "Apply";
        /// <summary>
        /// This and ViewOwnWallet fit the series and view parameters of
        /// SqlService.ViewClientWallet, which returns the same stored rows whatever they hold.
        /// </summary>
        public const string OwnWHserie = "OWN";
        public const string ViewOwnWallet = "OwnWallet";
        /// <summary>
        /// {0} takes the sync time as the caller formats it.
        /// </summary>
        public const string SyncTime = "Synced {0}";
        public const string ClientWalletMsgSync = "Sync to download your wallet";
        public const string ClientsNotFoundSindNoResults = "No clients found";
        public const string Refresh = "Refresh";
        public const string Filter = "Filter";
        public const string Close = "Close";
    }
}
