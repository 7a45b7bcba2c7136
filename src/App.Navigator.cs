using System;
using System.Threading.Tasks;
using CRM.Controls.AdvancedEntry.NavigationModel;
using CRM.ViewModels;
using Xamarin.Forms;

namespace CRM
{
    public partial class App
    {
        /// <summary>
        /// Opens pages by their type.
        /// </summary>
        public static Navigator Navigator { get; } = new Navigator();
    }

    public class Navigator
    {
        /// <summary>
        /// Creates the page, hands the parameters to its view model (as Shell navigation does)
        /// and pushes it on the Shell's stack, so ".." goes back.
        /// </summary>
        public async Task PushAsync(Type pageType, NavigationParameters parameters)
        {
            var page = (Page)Activator.CreateInstance(pageType);
            ShellExtensions.ApplyParameters(page.BindingContext, parameters);
            await Shell.Current.Navigation.PushAsync(page);
        }
    }
}
