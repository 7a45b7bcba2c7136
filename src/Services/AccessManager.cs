using System;
using System.Globalization;
using System.Threading.Tasks;

namespace CRM.Services
{
    public static class AccessManager
    {
        /// <summary>
        /// The control value each web service query carries: the time of the request (UTC).
        /// </summary>
        public static Task<string> GetControl(string user, string password)
        {
            return Task.FromResult(DateTime.UtcNow.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
        }
    }
}
