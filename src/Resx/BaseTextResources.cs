namespace CRM.Resx
{
    /// <summary>
    /// Captions of messages and buttons.
    /// </summary>
    public static class BaseTextResources
    {
    }
}
