using System.Threading.Tasks;
using Acr.UserDialogs;

namespace CRM.DAL
{
    public static class MainService
    {
        /// <summary>
        /// The signed-in user's account with the CRM service.
        /// </summary>
        public static CustomerService CustomerService { get; } = new CustomerService();

        /// <summary>
        /// Shows the phone's loading indicator with the text.
        /// </summary>
        public static Task ShowLoader(string text)
        {
            UserDialogs.Instance.ShowLoading(text);
            return Task.CompletedTask;
        }

        public static Task CloseLoader()
        {
            UserDialogs.Instance.HideLoading();
            return Task.CompletedTask;
        }
    }
}
