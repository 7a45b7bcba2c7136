using System.Threading.Tasks;
using CRM.Models;
using CRM.Services;

namespace CRM.DAL
{
    /// <summary>
    /// The session with the CRM service: the signed-in user is what the service returned for the
    /// user and password, kept in Settings.
    /// </summary>
    public class CustomerService
    {
        /// <summary>
        /// Checks the user and password with the service; on success keeps the user in Settings.
        /// </summary>
        public Task<bool> LoginAsync(string username, string password, AppConstants.ClientType clientType)
        {
            var loggedIn = new TaskCompletionSource<bool>();
            WebService.AuthenticateAsync(username, password, user =>
            {
                if (user != null)
                {
                    Settings.UserId = user.PersonId;
                    Settings.UserName = username;
                    Settings.UserPass = password;
                    Settings.UserPersonName = user.PersonName;
                    Settings.UserEmail = user.Email;
                    Settings.UserMegaId = user.SelvinixId;
                    Settings.UserRoleId = user.RoleId;
                    Settings.UserRoleName = user.RoleName;
                    Settings.UserRegionId = user.RegionId;
                    Settings.UserRegionName = user.RegionName;
                    Settings.UserMarketId = user.MercadoId;
                    Settings.UserMarketName = user.MercadoName;
                    Settings.FirstLogin = false;
                }
                loggedIn.SetResult(user != null);
            });
            return loggedIn.Task;
        }
    }
}
