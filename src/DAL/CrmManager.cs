using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CRM.DAL;
using CRM.Models;
using CRM.Resx;
using CRM.Services;

namespace CRM.Dal
{
    /// <summary>
    /// The opportunities of the new-opportunity screen with the CRM service: report numbers from
    /// the service's pool, the opportunity, its closing, gain and specify text saved as the sales
    /// work row (local row and sales work upload), its comments, and the lookups they need.
    /// </summary>
    public static class CrmManager
    {
        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        /// <summary>
        /// The answer of the last GetOpportunityNumber.
        /// </summary>
        public static OpportunityNumber OppNumResult { get; private set; }

        /// <summary>
        /// The service's catalogs, once GetCatalogs has read them.
        /// </summary>
        public static CatalogList CatalogsResult { get; private set; }

        /// <summary>
        /// The opportunity last saved, and the gain reason and specify text the screen gave it,
        /// which its gain and specify operations save.
        /// </summary>
        static DBSaleWork saved;
        static int? savedGainReasonId;
        static string savedSpecify;

        /// <summary>
        /// A report number for a new opportunity: the first of the phone's pool, which takes one
        /// from the service's pool when it is empty. The number stays in the pool until an
        /// opportunity is saved with it. True when the service could be asked.
        /// </summary>
        public static async Task<bool> GetOpportunityNumber(string megaId, string userCode)
        {
            try
            {
                if (Db.Table<DBReportNum>().FirstOrDefault() == null)
                    DBHelper.Database.AddReportNum(await WebService.GetProxyControl(Settings.UserName, Settings.UserPass, 1));
                var number = Db.Table<DBReportNum>().FirstOrDefault()?.Name;
                OppNumResult = int.TryParse(number, out var recordNum)
                    ? new OpportunityNumber { pTroRecordNr = recordNum }
                    : new OpportunityNumber { errores = "The service has no report numbers left" };
                return true;
            }
            catch (HttpRequestException ex)
            {
                OppNumResult = new OpportunityNumber { no_conexion = true, errores = ex.Message };
                return false;
            }
        }

        /// <summary>
        /// The vendor (person) the client belongs to; 0 when the client is not stored.
        /// </summary>
        public static int PersonIdFromClient(int clientId)
        {
            return Db.Table<DBClient>().FirstOrDefault(c => c.ClientId == clientId)?.ReportedByUserId ?? 0;
        }

        /// <summary>
        /// Whether the client with that code may take an opportunity here: status 0 when the user
        /// has none open with it.
        /// </summary>
        public static async Task<DocOpenedResult> DocOpened(string clientCode)
        {
            var client = await new DataStore().GetClientAsync(clientCode);
            var userId = Settings.UserId;
            var open = client == null || Db.Table<DBSaleWork>().Any(s => s.ClientId == client.ClientId && s.UserId == userId && s.CloseDate == null);
            return new DocOpenedResult { status = open ? 1 : 0 };
        }

        /// <summary>
        /// Why the client with that code may not take an opportunity, as the service tells it.
        /// </summary>
        public static async Task<DocOpenedDocResult> DocOpened_doc(string userCode, string clientCode)
        {
            try
            {
                var message = await MainService.CustomerService.GetValidClientAsync(clientCode, 0);
                return new DocOpenedDocResult { clientes = { new DocOpenedDocResult.Message { MsnMensaje = message } } };
            }
            catch (HttpRequestException)
            {
                return new DocOpenedDocResult { no_conexion = true };
            }
        }

        /// <summary>
        /// What the person sold the client before (the stored sales work), newest first.
        /// </summary>
        public static Task<DocOpenedVolumeResult> DocOpened_volumen(int clientId, int personId)
        {
            var volumes = Db.Table<DBSaleWork>().Where(s => s.ClientId == clientId && s.UserId == personId).OrderByDescending(s => s.Created).ToList()
                .Select(s => new DocOpenedVolumeResult.VolumenesResult { troVolumeId = s.ClientTypeId, woTypeId = s.SaleOrder ?? 0, weightId = s.FamilyId });
            return Task.FromResult(new DocOpenedVolumeResult { volumenes = volumes.ToList() });
        }

        /// <summary>
        /// The families an opportunity may take (all the stored ones, whatever its kind and sale
        /// order), each with its weights.
        /// </summary>
        public static Task<OpportunityProperties> GetOpportunityProperties(string kind, string saleOrder)
        {
            var weights = Db.Table<DBFamilyWeight>().ToList();
            var families = Db.Table<DBFamily>().ToList();
            foreach (var family in families)
                family.Weights = weights.Where(w => w.FamilyId == family.Id).ToList();
            return Task.FromResult(new OpportunityProperties { familias = families });
        }

        public static Task<bool> UserIsAdmin()
        {
            return Task.FromResult(Settings.UserRoleId == "AD");
        }

        /// <summary>
        /// The activity a new opportunity records: the first stage, open.
        /// </summary>
        public static Task<DBActivity> ActivityProperties()
        {
            return Task.FromResult(new DBActivity { Id = 1, TypeId = 1, Description = BaseTextResources.OpportunityStatus1 });
        }

        /// <summary>
        /// Saves a new opportunity of the person (operation) with the client and line: the screen's
        /// choices, the activity as its stage, the report number of the pool; the row is kept and
        /// sent. When the service refuses it, the row is dropped and the answer carries the error.
        /// </summary>
        public static async Task<SPResult> SaveOpportunity(int localId, int divisionId, string memberId, string supervisorId, int clientId, int lineId, int operationId, bool isProspect,
            DateTime reminderDate, int reminderStatus, int reminderTimeHour, int reminderTimeMin, int reminderId,
            int activityTypeId, int activityTypeTaskId, int activityId, string activity, string name, string language, bool isLocal, bool userIsAdmin, DBSaleWork opportunity)
        {
            var number = int.Parse(opportunity.RecordNum);
            var reportNum = Db.Table<DBReportNum>().ToList().FirstOrDefault(r => int.TryParse(r.Name, out var n) && n == number)?.Name;
            savedGainReasonId = opportunity.GainReasonId;
            savedSpecify = opportunity.Specify;
            var sale = opportunity;
            sale.RecordNum = reportNum ?? opportunity.RecordNum;
            sale.ClientId = clientId;
            sale.LineId = lineId;
            sale.UserId = operationId;
            sale.Supervisor = supervisorId;
            sale.StateName = activity;
            sale.ConquestStatusValue = activityId;
            sale.GainReasonId = null;
            sale.Specify = null;
            sale.CreateBy = Settings.UserPersonName;
            sale.RegionName = Settings.UserRegionName;
            sale.Created = DateTime.Now;
            sale.LastUpdateDate = DateTime.Now;
            DBHelper.Database.AddSaleWork(sale);

            var error = await Send(sale);
            if (error != null)
            {
                Db.Delete(sale);
                await App.Database.SaveLogAsync(new DBLog { IdUsuario = memberId, Modulo = "CrmManager.cs", Titulo = "SaveOpportunity", Descripcion = $"The service refused the opportunity {sale.RecordNum}: {error}", Nivel = 1 });
                return new SPResult { pTroMessageErr = error };
            }
            DBHelper.Database.DeleteReportNum(sale.RecordNum);
            saved = sale;
            return new SPResult { pTroStatus = sale.StateName, pTroLocalID = sale.LocalId };
        }

        /// <summary>
        /// Keeps the comments written for the opportunity last saved with it, sends them and
        /// empties the list.
        /// </summary>
        public static async Task<SPResult> SaveComment(int clientId, int operationId, List<DBComment> comments, bool isLocal)
        {
            var session = MainService.CustomerService.GetUserSession();
            foreach (var comment in comments)
            {
                comment.SaleLocalId = saved.LocalId;
                comment.vendedor_code = session.vendedor_code;
                comment.Supervisor = session.Supervisor;
                await new DataStore().AddCommentAsync(comment);
            }
            comments.Clear();
            Backgrounder.DoRequestPendingChange();
            return new SPResult { pTroStatus = saved.StateName, pTroLocalID = saved.LocalId };
        }

        /// <summary>
        /// Closes the opportunity with the close status: its stage and state become the status's,
        /// and a status that closes the sale gives it the close date. The row is sent.
        /// </summary>
        public static async Task<SPResult> SaveDocumentClosing(int localId, int divisionId, string memberId, string supervisorId, int activityTypeId, int activityTypeTaskId, int activityId, string activity, string name,
            int recordNum, DateTime? closeDate, int activityTypeId2, int status, int closeStatusId, int closeReasonId, int gainReasonId, string specify,
            int lineId, int operationId, int clientId, DateTime reminderDate, int reminderStatus, int reminderTimeHour, int reminderTimeMin, int reminderId, string language, bool isLocal, bool userIsAdmin)
        {
            var sale = Db.Find<DBSaleWork>(localId);
            var closeStatus = Db.Table<DBCloseStatus>().FirstOrDefault(c => c.Id == closeStatusId);
            sale.CloseStatusId = closeStatusId;
            sale.ConquestStatusValue = closeStatus.ConquestStatusValue;
            sale.StateName = closeStatus.Description;
            sale.CloseDate = closeStatus.ConquestStatusValue >= AppConstants.SaleStatus.ETAPAS.CERRADO ? closeDate : null;
            return await Update(sale);
        }

        /// <summary>
        /// Saves the gain reason the screen gave the opportunity.
        /// </summary>
        public static Task<SPResult> SaveOperationGain(int localId, int recordNum, int divisionId, string memberId, string supervisorId, int clientId, int operationId, int reminderId, int activityId)
        {
            var sale = Db.Find<DBSaleWork>(localId);
            sale.GainReasonId = savedGainReasonId;
            return Update(sale);
        }

        /// <summary>
        /// Saves the specify text the screen gave the opportunity.
        /// </summary>
        public static Task<SPResult> SaveOperationSpecify(int localId, int recordNum, int divisionId, string memberId, string supervisorId, int clientId, int operationId, int reminderId, int activityId)
        {
            var sale = Db.Find<DBSaleWork>(localId);
            sale.Specify = savedSpecify;
            return Update(sale);
        }

        /// <summary>
        /// Reads the service's catalogs and keeps them.
        /// </summary>
        public static async Task<CatalogList> GetCatalogs()
        {
            Db.InsertOrReplaceAll(await WebService.GetCatalogs(Settings.UserName, Settings.UserPass));
            return CatalogsResult = new CatalogList { ercResultado = Db.Table<DBCatalog>().ToList() };
        }

        /// <summary>
        /// The name of the close status given for the close reason; null when there is none.
        /// </summary>
        public static string CloseReasonName(string reasonId)
        {
            var id = int.Parse(reasonId);
            return Db.Table<DBCloseStatus>().FirstOrDefault(c => c.CloseReasonId == id)?.Description;
        }

        static async Task<SPResult> Update(DBSaleWork sale)
        {
            sale.LastUpdateDate = DateTime.Now;
            sale.Synced = false;
            DBHelper.Database.UpdateSaleWork(sale);
            return new SPResult { pTroStatus = sale.StateName, pTroMessageErr = await Send(sale), pTroLocalID = sale.LocalId };
        }

        /// <summary>
        /// Sends the sale (the sales work upload) and marks it sent; the service's error when it
        /// refused it, else null.
        /// </summary>
        static async Task<string> Send(DBSaleWork sale)
        {
            var result = (await WebService.UpdateSaleWorks(new List<WSSaleWork> { sale }, Settings.UserName, Settings.UserPass)).FirstOrDefault();
            if (result?.UpdatedOK != true)
                return result?.Error ?? "ERROR_NOTSAVED";
            sale.Synced = true;
            sale.SyncedOn = DateTime.Now;
            DBHelper.Database.UpdateSaleWork(sale);
            return null;
        }
    }
}
