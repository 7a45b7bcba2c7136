namespace CRM.Resx
{
    /// <summary>
    /// Captions of messages and buttons.
    /// </summary>
    public static class BaseTextResources
    {
        /// <summary>
        /// The marker of a selection passed as a promotion's id.
        /// </summary>
        public const string SP_SEL = "SP_SEL";
        public const string Caption_ErrorREST = "Error";
        public const string Caption_WSErrorREST_UNK = "The promotion could not be loaded.";
        public const string Accept = "Accept";
        public const string Close = "Close";
    }
}
