using CRM.Services;
using Xamarin.Forms;

namespace CRM.Plugins
{
    /// <summary>
    /// A short message over the app (the phone's toast); it needs no page to show on.
    /// </summary>
    public class Toast
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast Make(string text) => new Toast(text);

        public void Show() => DependencyService.Get<IMessage>()?.ShortAlert(text);
    }
}
