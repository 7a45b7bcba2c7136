using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Models;
using CRM.Services;

namespace CRM.Helpers
{
    /// <summary>
    /// The sales work sync with the CRM service, for the signed-in user. Each call answers 200
    /// when it went through, 500 when it did not (the failure is logged).
    /// </summary>
    public static class WebServiceHelper
    {
        const int OK = 200;
        const int Failed = 500;

        static string User => Settings.UserName;
        static string Password => Settings.UserPass;

        static async Task<int> Call(Func<Task> call)
        {
            try
            {
                await call();
                return OK;
            }
            catch (Exception ex)
            {
                Common.TrySendError(ex);
                return Failed;
            }
        }

        public static async Task<int> UpdateSaleWork(WSSaleWork saleWork)
        {
            bool updated = false;
            var status = await Call(async () =>
                updated = (await WebService.UpdateSaleWorks(new List<WSSaleWork> { saleWork }, User, Password)).Any(r => r.UpdatedOK));
            return updated ? status : Failed;
        }

        /// <summary>
        /// Sends the comment records; each result names the local comment it was for, who sent it
        /// and when. Nothing is returned when the service cannot be reached.
        /// </summary>
        public static async Task<IEnumerable<CommentUpdateResult>> UpdateComments(List<WSComment> comments)
        {
            var results = new List<CommentUpdateResult>();
            if (comments.Count == 0)
                return results;
            await Call(async () => results = await WebService.UpdateComments(comments, User, Password));
            return results.Zip(comments, (result, comment) =>
            {
                result.SaleWorkGuid = (comment.list.FirstOrDefault() as DBComment)?.Guid;
                result.LastUpdateBy = User;
                result.LastUpdateDate = DateTime.Now;
                return result;
            }).Where(r => r.UpdatedOK).ToList();
        }

        public static Task<int> GetSaleWork() =>
            Call(async () => DBHelper.Database.AddSalesWork(await WebService.GetSaleWorks(User, Password)));

        /// <summary>
        /// The comments of the local sales work; the local ones not sent yet are kept.
        /// </summary>
        public static Task<int> GetComments() => Call(async () =>
        {
            var db = DBHelper.Database;
            var recordNums = db.Connection.Table<DBSaleWork>().ToList().Select(w => w.RecordNum).ToList();
            var comments = await WebService.GetComments(recordNums, User, Password);
            db.Connection.Table<DBComment>().Delete(c => c.Synced);
            db.AddComments(comments);
        });

        /// <summary>
        /// The contacts the lists show (the clients' contacts).
        /// </summary>
        public static Task<int> GetContactGridViews() => GetContacts();

        /// <summary>
        /// The clients' phone lines.
        /// </summary>
        public static Task<int> GetContactPhoneNumbers() =>
            Call(async () => DBHelper.Database.AddLine(await WebService.GetLines(User, Password)));

        public static Task<int> GetContacts() =>
            Call(async () => DBHelper.Database.AddContact(await WebService.GetContacts(User, Password)));

        /// <summary>
        /// The clients' addresses come with the clients (the accounts).
        /// </summary>
        public static Task<int> GetContactAddresses() => GetAccounts();

        public static Task<int> GetAccounts() =>
            Call(async () => DBHelper.Database.AddClient(await WebService.GetClients(User, Password)));

        /// <summary>
        /// The service keeps no hold on the user's sales work during a sync, so there is nothing
        /// to release.
        /// </summary>
        public static Task UnlockSalesWorkWSCall() => Task.CompletedTask;
    }
}
