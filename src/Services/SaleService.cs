using System;

namespace CRM.Services
{
    /// <summary>
    /// Result of one sale-work sync call, with the report number it refers to and whether the
    /// update succeeded.
    /// </summary>
    public class SaleWorkUpdateResult
    {
        public string ReportNum;
        public bool UpdatedOK;
        public string SyncType;
        /// <summary>
        /// Why the service refused the sale (a key of its catalogs, e.g. ERROR_DOUBLEITEM).
        /// </summary>
        public string Error;
    }

    /// <summary>
    /// Same shape as SaleWorkUpdateResult but kept as a separate type for comment syncs.
    /// </summary>
    public class CommentUpdateResult
    {
        public string ReportNum;
        public bool UpdatedOK;
        public string SyncType;
        /// <summary>
        /// The local comment the result is for, who sent it and when.
        /// </summary>
        public string SaleWorkGuid;
        public string LastUpdateBy;
        public DateTime LastUpdateDate;
    }
}
