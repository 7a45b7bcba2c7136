namespace CRM.Resx
{
    /// <summary>
    /// Captions of messages and buttons.
    /// </summary>
    public static class BaseTextResources
    {
        public const string NotInterested = "Not interested";
        public const string Close = "Close";
    }
}
