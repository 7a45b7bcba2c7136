using Xamarin.Forms;

namespace CRM.Services
{
    /// <summary>
    /// A short message at the bottom of the screen, shown through the phone's toast.
    /// </summary>
    public class SnackBar
    {
        public void MakeSnack(string message, string title)
        {
            DependencyService.Get<IMessage>()?.ShortAlert($"{title}: {message}");
        }
    }
}
