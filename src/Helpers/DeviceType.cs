namespace CRM.Helpers
{
    /// <summary>
    /// The phone's size class by its screen height: Tall from 800 points, Normal from 600, else Small.
    /// </summary>
    public static class DeviceType
    {
        public static string HeightClass => App.ScreenHeight >= 800 ? "Tall" : App.ScreenHeight >= 600 ? "Normal" : "Small";
    }
}
