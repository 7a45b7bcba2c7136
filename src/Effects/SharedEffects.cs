namespace CRM.Effects
{
    /// <summary>
    /// The app's colours as hex texts, for what is drawn rather than styled.
    /// </summary>
    public static class SharedEffects
    {
        public static string ColorPrimary = "#FFFFFF";
        public static string ColorAccent = "#37474F";
    }
}
