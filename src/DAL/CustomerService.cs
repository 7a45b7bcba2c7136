using System;
using System.Linq;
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

        /// <summary>
        /// The signed-in vendor's code and supervisor's code (the manager of the user's region).
        /// </summary>
        public UserSession GetUserSession()
        {
            var region = Settings.UserRegionId;
            var manager = DBHelper.Database.Connection.Table<DBRegion>().FirstOrDefault(r => r.RegionId == region)?.ManagerId;
            return new UserSession { vendedor_code = Settings.UserId.ToString(), Supervisor = manager?.ToString() };
        }

        /// <summary>
        /// The user's company, as the service gives it with the month's sales.
        /// </summary>
        public int CompanyId => DBHelper.Database.Connection.Table<DBVendorSale>().FirstOrDefault()?.CompanyId ?? 0;

        /// <summary>
        /// Asks the service for the client with that code (mega number).
        /// </summary>
        public async Task<ClientResult> GetClientAsync(string megaId)
        {
            var client = (await WebService.GetClients(Settings.UserName, Settings.UserPass, megaId)).FirstOrDefault();
            if (client == null)
                return new ClientResult { ErrorMessage = $"{megaId} {TongueExtensions.Translate("no_se_encuentra_registrada_en_el_sistema")}" };
            var contact = (await WebService.GetContacts(Settings.UserName, Settings.UserPass)).FirstOrDefault(c => c.ClientId == client.ClientId);
            return new ClientResult
            {
                IsSaved = true,
                Id = client.ClientId,
                Name = client.ClientName,
                ClientTypeId = client.ClientTypeId,
                Email = client.Email,
                RecordNum = client.SelvinixId,
                RecordNumFormat = client.SelvinixId.ToTitleListSeg(),
                Contact = contact?.ContactName,
                Phone = client.PhoneNum,
                ClientCode = client.SelvinixId,
                ReportedByUserId = int.TryParse(client.VendedorId, out var vendor) ? vendor : 0
            };
        }

        /// <summary>
        /// Whether the client may take a new opportunity: the service's client, unless the user
        /// already has an open one with it. The answer is the text shown to the user. The service
        /// keeps no blacklist, so the vendor's blacklist permission changes nothing.
        /// </summary>
        public async Task<string> GetValidClientAsync(string megaId, int blacklistPermission)
        {
            var client = (await WebService.GetClients(Settings.UserName, Settings.UserPass, megaId)).FirstOrDefault();
            if (client == null)
                return $"{megaId} {TongueExtensions.Translate("no_se_encuentra_registrada_en_el_sistema")}";
            var userId = Settings.UserId;
            var pending = DBHelper.Database.Connection.Table<DBSaleWork>()
                .Any(s => s.ClientId == client.ClientId && s.UserId == userId && s.CloseDate == null);
            return pending
                ? $"{megaId} {TongueExtensions.Translate("Con_este_cliente_tienes_vinculado_oportunidad_pendiente")}"
                : $"{megaId} {client.ClientName}";
        }
    }

    /// <summary>
    /// The signed-in user's codes, as comments and stage changes keep them.
    /// </summary>
    public class UserSession
    {
        public string vendedor_code { get; set; }
        public string Supervisor { get; set; }
    }

    /// <summary>
    /// A client as the service answered a search by code.
    /// </summary>
    public class ClientResult
    {
        public bool IsSaved { get; set; }
        public string ErrorMessage { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int ClientTypeId { get; set; }
        public string Email { get; set; }
        public string RecordNumFormat { get; set; }
        public string RecordNum { get; set; }
        public string Contact { get; set; }
        public string Phone { get; set; }
        public string ClientCode { get; set; }
        public int ReportedByUserId { get; set; }
    }
}
