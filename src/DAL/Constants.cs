using CRM.Models;

namespace CRM.Dal
{
    public static class Constants
    {
        /// <summary>
        /// The signed-in user's profile, from the session kept in Settings.
        /// </summary>
        public static UserProfile UserProfile => new UserProfile();
    }

    public class UserProfile
    {
        /// <summary>
        /// The user's code with the CRM service (e.g. "V101").
        /// </summary>
        public string UserCode => Settings.UserMegaId;
    }
}
