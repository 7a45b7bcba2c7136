using CRM.Models;

namespace CRM.Services
{
    /// <summary>
    /// The signed-in user, from the session kept in Settings: the password is the service's access
    /// token.
    /// </summary>
    public class SessionUser
    {
        public string access_token => Settings.UserPass;

        public int id => Settings.UserId;
    }
}
