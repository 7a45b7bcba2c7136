// Stand-in for Acr.UserDialogs, which NuGet does not serve here: only the members the app calls.
// The dialogs are the phone's: the platform (here the device stand-in) sets Instance at start.
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Alert(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
        void ShowLoading(string title = null);
        void HideLoading();
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }
}
