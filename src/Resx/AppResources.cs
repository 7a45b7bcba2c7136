namespace CRM.Resx
{
    /// <summary>
    /// The app's texts.
    /// </summary>
    public static class AppResources
    {
    }
}
