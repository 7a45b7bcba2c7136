namespace CRM.Resx
{
    /// <summary>
    /// Captions of messages and buttons.
    /// </summary>
    public static class BaseTextResources
    {
        /// <summary>
        /// An opportunity's statuses: the number first, as the service reports it.
        /// </summary>
        public const string OpportunityStatus1 = "1 - Open";
        public const string OpportunityStatus2 = "2 - Last participation";
        public const string OpportunityStatus3 = "3 - Closed";
        public const string OpportunityTitle = "Opportunity";
        public const string Caption_ErrorREST = "Error";
        public const string Caption_WSErrorREST = "The service could not give a report number";
        public const string Caption_WSErrorREST_UNK = "The information could not be loaded";
        public const string Caption_ErrorOccurred = "An error occurred";
        public const string Accept = "OK";
        /// <summary>
        /// Marks of an opportunity opened to change (SP:m) or to view (SP:vw).
        /// </summary>
        public const string SP_m = "SP:m";
        public const string SP_vw = "SP:vw";
        public const string Currency_USD = "USD";
        public const string Message_LimitIsReached = "This client already has an open opportunity for that family";
        public const string Message_SomethingWentWrong = "Something went wrong";
        public const string Message_OperationClosed = "Opportunity saved";

        /// <summary>
        /// The marker of a selection passed as a promotion's id.
        /// </summary>
        public const string SP_SEL = "SP_SEL";
        public const string NotInterested = "Not interested";
        public const string Close = "Close";
    }
}
