using System;

namespace CRM.Services
{
    /// <summary>
    /// The app's error report: kept in the DBLog table.
    /// </summary>
    public static class Crashes
    {
        public static void TrackError(Exception ex)
        {
            Common.TrySendError(ex);
        }
    }
}
