using Xamarin.Essentials;

namespace CRM.SData
{
    /// <summary>
    /// The phone's own control numbers (kept in its preferences).
    /// </summary>
    public static class LocalDataService
    {
        /// <summary>
        /// The last order document number this phone took for the series; empty when none.
        /// </summary>
        public static string GetWorkLastRecord(string serie)
        {
            return Preferences.Get("workSOP", string.Empty);
        }

        /// <summary>
        /// Records that the number after value is taken: the control becomes value + 1.
        /// </summary>
        public static void UpdateControlID(string key, int value)
        {
            Preferences.Set(key, (value + 1).ToString());
        }
    }
}
