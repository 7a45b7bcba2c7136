namespace CRM.Helpers
{
    /// <summary>
    /// Messages shown to the user.
    /// </summary>
    public static class Msg
    {
        public const string SyncSuccessful = "Synchronization completed";
        public const string SyncFailed = "Synchronization failed";
    }
}
