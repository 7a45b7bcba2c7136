using CRM.DAL;
using CRM.Models;
using CRM.Services;

namespace CRM.Dal
{
    public static class Constants
    {
        /// <summary>
        /// The signed-in user's profile, from the session kept in Settings.
        /// </summary>
        public static UserProfile UserProfile => new UserProfile();

        /// <summary>
        /// Whether the service can be reached (the phone is on the internet).
        /// </summary>
        public static bool CreatedConnection => ConnectionState.CheckConnection();

        /// <summary>
        /// The service's error for a second open opportunity of a client and family.
        /// </summary>
        public const string ERROR_DOUBLEITEM = "ERROR_DOUBLEITEM";

        /// <summary>
        /// Close reasons (DBCloseStatus.CloseReasonId) that ask for the Specify text: a sale still
        /// in evaluation, and one lost.
        /// </summary>
        public const int ReasonEvaluation = 3;
        public const int ReasonEvalClosed = 2;
    }

    public class UserProfile
    {
        /// <summary>
        /// The user's code with the CRM service (e.g. "V101").
        /// </summary>
        public string UserCode => Settings.UserMegaId;

        /// <summary>
        /// The code of the user's supervisor (the manager of the user's region).
        /// </summary>
        public string SuperiorCode => MainService.CustomerService.GetUserSession().Supervisor;

        /// <summary>
        /// The user's division: the user's market.
        /// </summary>
        public string Division => Settings.UserMarketId.ToString();
    }
}
