namespace CRM.Resx
{
    /// <summary>
    /// The app's texts.
    /// </summary>
    public static class AppResources
    {
        public const string Success = "Success";
        public const string Error = "Error";
        public const string Sync = "Sync";
    }
}
