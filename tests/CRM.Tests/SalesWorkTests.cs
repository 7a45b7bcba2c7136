/*
 * These tests cover the Sales Work lists. The sort orders are stored in Preferences before the
 * page opens. Search narrows a list, Sync is exercised both when it succeeds and when it fails,
 * and tapping a row or its button opens other pages. Tests that change server rows or the service
 * address put them back in finally.
 */
using System;
using System.Linq;
using CRM.Models;
using CRM.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// Each test starts a new phone with its own data folder, signed in as "ana", so the local rows
    /// are downloaded again for every test.
    /// </summary>
    public class SalesWorkTests
    {
        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        /// <summary>
        /// The preferences are set after sign-in and before the menu opens the page, so the lists
        /// load in that order. A null argument leaves the stored preference as it is.
        /// </summary>
        static Phone.PhoneDevice SalesWork(string prospectOrder = null, string closedOrder = null)
        {
            var phone = Start.SignedIn("ana");
            if (prospectOrder != null)
                Xamarin.Essentials.Preferences.Set("SearchProspect", prospectOrder);
            if (closedOrder != null)
                Xamarin.Essentials.Preferences.Set("SearchClose", closedOrder);
            phone.Menu("Sales Work");
            return phone;
        }

        [Fact]
        public void TheListsShowProspectsQuotesAndClosedInTheSavedOrder()
        {
            var screen = SalesWork().Screen;
            Assert.Contains("== SalesWorkPage \"ana\"", screen);
            Assert.Matches(@"list \(2 rows\)\s+\d+\.1: Constructora del Valle \| Jorge Salas \| Tubería \| Démarrage", screen);
            Assert.Contains(".1: Materiales Sierra | Lucía Garza | Conexiones | En attente d'acceptation", screen);
            Assert.Contains(".1: Ferretería La Llave | Pedro Luna | Válvulas | Gagné", screen);

            screen = SalesWork("Descending").Screen;
            // With "Descending", the prospects list shows its two rows in reverse order.
            Assert.Matches(@"list \(2 rows\)\s+\d+\.1: Ferretería La Llave [^\n]*\n\s+\d+\.2: Constructora del Valle", screen);

            screen = SalesWork(closedOrder: "SortByState").Screen;
            // "SortByState" orders the closed list.
            Assert.Matches(@"list \(1 rows\)\s+\d+\.1: Ferretería La Llave \| Pedro Luna \| Válvulas \| Gagné", screen);
        }

        [Fact]
        public void SearchNarrowsAListAndClearingShowsItAll()
        {
            var phone = SalesWork();

            var screen = phone.Type("search", "llave");
            // The search is case-insensitive here: "llave" finds the row whose client name
            // contains "Llave".
            Assert.Matches(@"list \(1 rows\)\s+\d+\.1: Ferretería La Llave \| Pedro Luna \| Conexiones", screen);

            screen = phone.Type("search", "");
            Assert.Matches(@"list \(2 rows\)\s+\d+\.1: Constructora del Valle", screen);

            // A row with no contact is still found by its other fields.
            Db.Execute("UPDATE DBSaleWork SET Contact1Name = NULL WHERE RecordNum = '0000106'");
            // With Contact1Name cleared, the row still matches the search on its client name and
            // simply shows no contact.
            Assert.Matches(@"list \(1 rows\)\s+\d+\.1: Ferretería La Llave \| Conexiones", phone.Type("search", "llave"));
        }

        [Fact]
        public void SyncSendsTheOpenRowsAndBringsTheServersRows()
        {
            var phone = SalesWork();
            // The server row is moved to UserId 101, the user this test signs in as, so Sync
            // brings it into the list.
            var serverRow = (JObject)Start.Server.Data["saleWorks"].First(s => (string)s["RecordNum"] == "0000104");
            // This changes an open local row. Sync has to send the change up, which the server's
            // Contact value then shows.
            var local = Db.Table<DBSaleWork>().First(w => w.RecordNum == "0000101");
            local.Contact = "Jorge Salas Ruiz";
            Db.Update(local);
            serverRow["UserId"] = 101;
            try
            {
                var screen = phone.Tap("toolbar: Sync");

                Assert.Contains("NOTICE: Success: Synchronization completed", screen);
                Assert.Contains("Hidráulica Chihuahua | Marta Ibarra", screen);
                Assert.Equal("Jorge Salas Ruiz", (string)Start.Server.Data["saleWorks"].First(s => (string)s["RecordNum"] == "0000101")["Contact"]);
            }
            finally
            {
                // Both server rows are put back so that later tests see the original data.
                serverRow["UserId"] = 102;
                ((JObject)Start.Server.Data["saleWorks"].First(s => (string)s["RecordNum"] == "0000101"))["Contact"] = "Jorge Salas";
            }
        }

        [Fact]
        public void SyncWithTheServerStoppedOrARowRefusedSaysItFailed()
        {
            var phone = SalesWork();
            var service = Environment.GetEnvironmentVariable("CRM_SERVICE_URL");
            // Nothing listens on port 1 of loopback, so the next request fails to connect.
            Environment.SetEnvironmentVariable("CRM_SERVICE_URL", "http://127.0.0.1:1");
            try
            {
                var screen = phone.Tap("toolbar: Sync");

                Assert.Contains("NOTICE: Error: Synchronization failed", screen);
                // After the failed sync, the four local rows are still there.
                Assert.Equal(4, Db.Table<DBSaleWork>().Count());
            }
            finally
            {
                // The real address is restored before the second part, so the failure there comes
                // from the server refusing a row.
                Environment.SetEnvironmentVariable("CRM_SERVICE_URL", service);
            }

            // A new opportunity of a client and family that has an open one on the server is refused.
            Db.Insert(new DBSaleWork { RecordNum = "0000150", ClientId = 12346, ClientName = "Materiales Sierra", FamilyId = 2, UserId = 101, ConquestStatusValue = 1 });
            Assert.Contains("NOTICE: Error: Synchronization failed", phone.Tap("toolbar: Sync"));
        }

        [Fact]
        public void ARowOpensItsDetailAndItsCloseButtonTheClosingScreen()
        {
            var phone = SalesWork();

            // ".1" taps the first row itself, while ".1.1" taps that row's first button. "back"
            // returns to the list between the two taps.
            Assert.Contains("== DetailPage", phone.Send("tap " + phone.Find("list") + ".1"));
            phone.Send("back");
            Assert.Contains("== CloseItemPage", phone.Send("tap " + phone.Find("list") + ".1.1"));
            phone.Send("back");
            Assert.Contains("== RequestPage", phone.Tap("toolbar: New"));
        }
    }
}
