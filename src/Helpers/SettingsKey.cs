namespace CRM.Helpers
{
    /// <summary>
    /// Keys of values kept in the phone's preferences.
    /// </summary>
    public static class SettingsKey
    {
        public const string LastSync = "LastSync";
    }
}
