namespace CRM.Services
{
    /// <summary>
    /// Short messages the phone shows over the app (a toast); the platform provides it.
    /// </summary>
    public interface IMessage
    {
        void ShortAlert(string message);
    }
}
