/*
 * Fixed English strings kept as constants; as const values they are copied into calling code when
 * it compiles.
 */
namespace CRM.Core.Logic
{
    /// <summary>
    /// The texts of the wallet screens.
    /// </summary>
    public static class Labels
    {
        public const string AlertaLabel = "Alert";
        public const string Ok = "OK";
        public const string RegulliLabel = "Regular";
        public const string Monitorim = "Monitored";
        public const string FWLMoreBucket = "Watch list";
        public const string LongTermWriteOff = "Long-term write-off";
        public const string LoadingLabel = "Loading";
        /// <summary>
        /// Ends with a space so text appended after it stays separated.
        /// </summary>
        public const string UpdatedOnLabel = "Updated ";
        public const string AgoLabel = "hours ago";
        public const string RegionLowerCaseLabel = "region";
        public const string MarketLowerCaseLabel = "market";
        /// <summary>
        /// Holds a {0} placeholder, to be filled by composite formatting with the pending value.
        /// </summary>
        public const string PendingLabel = "Pending: {0}";
        public const string ClientLowerCaseLabel = "client";
        public const string BusinessLowerCaseLabel = "business";
        public const string WalletDetailClientTitle = "Client wallet";
        public const string WalletTitle = "Wallet";
    }
}
