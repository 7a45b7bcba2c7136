using System.Threading.Tasks;
using CRM.Models;

namespace CRM.Services
{
    /// <summary>
    /// Downloads lists from the CRM service into the local tables.
    /// </summary>
    public class APIConnect
    {
        /// <summary>
        /// The signed-in user's clients (the token is the user's password, userId the user's id);
        /// with clear, the stored clients are removed first.
        /// </summary>
        public async Task GetClients(string token, int userId, bool clear)
        {
            var clients = await WebService.GetClients(Settings.UserName, token);
            if (clear)
                DBHelper.Database.ClearClients();
            DBHelper.Database.AddClient(clients);
        }

        /// <summary>
        /// The phone lines with their numbers and clients; with clear, the stored lines are removed
        /// first.
        /// </summary>
        public async Task GetLines(string token, int userId, bool clear)
        {
            var lines = await WebService.GetLines(Settings.UserName, token);
            if (clear)
                DBHelper.Database.ClearLines();
            DBHelper.Database.AddLine(lines);
        }
    }
}
