using Xamarin.Forms;

namespace CRM.Logic
{
    public static class DeepLink
    {
        /// <summary>
        /// Announces a link into the app (e.g. a page whose data was refreshed) to whoever
        /// subscribes to the "DeepLink" message.
        /// </summary>
        public static void Publish(object link)
        {
            MessagingCenter.Send(Application.Current, nameof(DeepLink), link);
        }
    }
}
