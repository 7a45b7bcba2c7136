/*
 * Drives a signed-in phone from the Sales Work list through the close-sale screens, checking the
 * texts the screens show and what saving writes into the server data. Each test reads the screen
 * dump that the phone returns after each command. The phone picks clients by the full text of
 * their row. Start.Server.Data holds the server rows that every test shares, so any test that
 * changes them restores them in finally.
 */
using System.Linq;
using CRM.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>Closing a sale: CloseItemPage builds the closing, the close-sale screen saves it.</summary>
    public class CloseSaleTests
    {
        /// <summary>
        /// Signs in as ana, opens Sales Work and taps the list entry addressed '.1.1'. These tests
        /// expect that entry to open CloseItemPage for a sale.
        /// </summary>
        static Phone.PhoneDevice ClosingOfFirstProspect()
        {
            var phone = Start.SignedIn("ana");
            phone.Menu("Sales Work");
            phone.Send("tap " + phone.Find("list") + ".1.1");
            return phone;
        }

        /// <summary>
        /// Opens the client search and taps the row whose text matches the given 'name | number'
        /// string. Returns the screen shown afterwards.
        /// </summary>
        static string PickClient(Phone.PhoneDevice phone, string client)
        {
            phone.Tap("button: Search client");
            return phone.TapRow(client);
        }

        [Fact]
        public void TheClosingOpensWithTheSaleAndItsLists()
        {
            var screen = ClosingOfFirstProspect().Screen;

            Assert.Contains("== CloseItemPage", screen);
            Assert.Contains("label: Constructora del Valle", screen);
            Assert.Contains("label: Ingeniería Norte", screen);
            Assert.Matches(@"picker \[Sale type\]: -  \(0\) Nueva \(1\) Cambio \(2\) Primera compra", screen);
            Assert.Matches(@"picker: -  \(0\) Ganada \(1\) Perdida \(2\) En evaluación", screen);
        }

        [Fact]
        public void PickingAClientBuildsAClosingWithTheNextDocumentNumber()
        {
            var phone = ClosingOfFirstProspect();

            var screen = PickClient(phone, "Constructora del Valle | 700000001");

            Assert.Contains("== CloseSalesPage", screen);
            // The closing built for this client is expected to carry document number 150000000.
            Assert.Contains(".1: Constructora del Valle | 150000000 | 120", screen);

            // Going back to CloseItemPage lets a second client be picked on the same phone.
            Assert.Contains("== CloseItemPage", phone.Send("back"));
            // A client with no client type stored builds its closing too.
            DBHelper.Database.Connection.Execute("UPDATE DBClient SET ClientTypeId = 0 WHERE ClientId = 12347");
            // The second closing is expected to take 150000001, one past the closing just built,
            // even though this client's ClientTypeId was set to 0.
            screen = PickClient(phone, "Ferretería La Llave | 700000003");

            Assert.Contains("== CloseSalesPage", screen);
            Assert.Contains(".1: Ferretería La Llave | 150000001 | 120", screen);

            // A user name longer than the number's width builds a closing too.
            var users = (JArray)Start.Server.Data["users"];
            // Copies ana's server user row under a longer name, so the new account keeps every
            // other field of ana's row. The lock guards the add and the later removal on the
            // shared data.
            var user = (JObject)users.First(u => (string)u["Username"] == "ana").DeepClone();
            user["Username"] = "ana.lopez.g";
            lock (Start.Server.Data) users.Add(user);
            try
            {
                phone = Start.SignedIn("ana.lopez.g");
                phone.Menu("Sales Work");
                phone.Send("tap " + phone.Find("list") + ".1.1");
                Assert.Contains("== CloseSalesPage", PickClient(phone, "Constructora del Valle | 700000001"));
            }
            finally
            {
                // Removing the copy leaves the server users as they were for later sign-ins.
                lock (Start.Server.Data) user.Remove();
            }
        }

        [Fact]
        public void AfterSyncAClosingTakesTheNumberAfterTheServersLastClosing()
        {
            var phone = Start.SignedIn("ana");
            phone.Menu("Sales Work");
            // Gives server row 0000103 the SaleOrder 150000005. After Sync, the next closing is
            // expected to take 150000006, one past that number.
            var row = (JObject)Start.Server.Data["saleWorks"].First(s => (string)s["RecordNum"] == "0000103");
            row["SaleOrder"] = 150000005;
            try
            {
                phone.Tap("toolbar: Sync");
                phone.Send("tap " + phone.Find("list") + ".1.1");

                var screen = PickClient(phone, "Constructora del Valle | 700000001");

                Assert.Contains("== CloseSalesPage", screen);
                Assert.Contains(".1: Constructora del Valle | 150000006 | 120", screen);
            }
            finally
            {
                // Clears the number again so later syncs in other tests do not see it.
                row["SaleOrder"] = null;
            }
        }

        [Fact]
        public void SavingTheClosingMovesTheSaleToClosed()
        {
            var phone = ClosingOfFirstProspect();
            // This is the server row the save is expected to change. A deep copy is kept so that
            // finally can put the whole row back.
            var row = (JObject)Start.Server.Data["saleWorks"].First(s => (string)s["RecordNum"] == "0000101");
            var before = row.DeepClone();
            try
            {
                // Sets the picker whose options include '(0) Ganada' to index 0. The server row is
                // then expected to show this choice as CloseStatusId 1.
                phone.Send("pick " + phone.Find("(0) Ganada") + " 0");
                PickClient(phone, "Constructora del Valle | 700000001");

                var screen = phone.Tap("button: Save");

                Assert.Contains("== SalesWorkPage", screen);
                // After saving, the list is expected to have 2 rows and to show this sale with its
                // status 'Ganada'.
                Assert.Matches(@"list \(2 rows\)\s+\d+\.1: Constructora del Valle \| Jorge Salas \| Tubería \| Ganada", screen);
                Assert.Equal(150000000, (int)row["SaleOrder"]);
                Assert.Equal(1, (int)row["CloseStatusId"]);
            }
            finally
            {
                // Replace swaps the row in its parent array for the saved copy, which undoes every
                // field the save changed.
                row.Replace(before);
            }
        }
    }
}
