using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    public static class ShellExtensions
    {
        /// <summary>
        /// Navigates, then hands each parameter to the property of that name of the shown page's
        /// view model (values of any type, where a query string carries only text).
        /// </summary>
        public static async Task GoToAsync(this Shell shell, ShellNavigationState state, IDictionary<string, object> parameters)
        {
            await shell.GoToAsync(state);
            ApplyParameters(shell.CurrentPage?.BindingContext, parameters);
        }

        public static void ApplyParameters(object target, IDictionary<string, object> parameters)
        {
            if (target == null || parameters == null)
                return;
            foreach (var parameter in parameters)
                target.GetType().GetProperty(parameter.Key)?.SetValue(target, parameter.Value);
        }
    }
}
