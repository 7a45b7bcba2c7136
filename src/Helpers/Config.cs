using CRM.Models;

namespace CRM.Helpers
{
    public static class Config
    {
        /// <summary>
        /// The signed-in user.
        /// </summary>
        public static string UserName => Settings.UserName;
    }
}
