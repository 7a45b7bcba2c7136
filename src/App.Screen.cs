using Xamarin.Forms;

namespace CRM
{
    public partial class App
    {
        /// <summary>
        /// The phone's screen in points.
        /// </summary>
        public static double ScreenHeight => Device.Info.ScaledScreenSize.Height;

        public static double ScreenWidth => Device.Info.ScaledScreenSize.Width;
    }
}
