using Xamarin.Forms;

namespace CRM.ViewModels
{
    public partial class BaseViewModel
    {
        /// <summary>
        /// Runs work on the main thread (the app's dispatcher).
        /// </summary>
        protected IDispatcher Dispatcher => Application.Current.Dispatcher;
    }
}
