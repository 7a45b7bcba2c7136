/*
 * These tests drive the new-opportunity screen through a PhoneDevice, which takes text commands
 * and returns the resulting screen as text. Each test starts a fresh phone signed in as "ana",
 * opens Sales Work, starts a new item and picks a client. The tests then check the screen, the
 * server's JSON arrays and the local SQLite tables. The server object is shared by every test in
 * the process, so any test that lets the app write to it deep-clones the affected arrays first and
 * puts the clones back in a finally block.
 */
using System.Linq;
using CRM.Models;
using CRM.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>The new-opportunity screen (RequestPage): a client picked, its line, the save with
    /// its closing and comments, and the errors.</summary>
    public class NewOpportunityTests
    {
        /// <summary>
        /// This is read through DBHelper on every access rather than cached, because each new phone
        /// clears DBHelper's database and opens its tables in a new data folder.
        /// </summary>
        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        /// <summary>
        /// The cast returns the live array held in the server's data, not a copy. Rows the app
        /// saves therefore appear in it, and tests that save must restore it.
        /// </summary>
        static JArray ServerWorks => (JArray)Start.Server.Data["saleWorks"];

        /// <summary>
        /// This returns the phone on RequestPage with the client already chosen. It taps the first
        /// list row whose line contains the client's name.
        /// </summary>
        static Phone.PhoneDevice NewOpportunityFor(string client)
        {
            var phone = Start.SignedIn("ana");
            phone.Menu("Sales Work");
            phone.Tap("toolbar: New");
            phone.Tap("button: Search client");
            phone.TapRow(client);
            return phone;
        }

        [Fact]
        public void PickingAClientShowsItWithItsListsAndAReportNumberAndItsLineCanBeChanged()
        {
            var phone = NewOpportunityFor("Materiales Sierra");
            var screen = phone.Screen;

            // The page title carries the report number. The second screen line is a label holding
            // that number: "000" followed by three digits.
            Assert.Contains("== RequestPage \"Opportunity 700000002\"", screen);
            Assert.Matches(@"label: 000\d{3}\n", screen);
            Assert.Contains("label: Lucía Garza", screen);
            Assert.Contains("label: compras@materiales.example", screen);
            Assert.Contains("label: Obras y Casas", screen);
            // A picker line shows the selected text first, then each option numbered from 0. The
            // \s+\d+ in the pattern spans the line break and the number of the next element.
            Assert.Matches(@"picker: Tubería PVC  \(0\) Tubería PVC\s+\d+ picker: 6  \(0\) 6 \(1\) 12", screen);
            Assert.Contains("picker: Nuevo  (0) Residencial", screen);
            Assert.Contains("picker [Status]: En evaluación  (0) Ganada (1) Perdida (2) En evaluación", screen);

            // Adding a line and confirming it makes the line search list exactly one row. Tapping
            // that row puts its name back in the line label.
            phone.Tap("button: Add line");
            phone.Tap("button: OK");
            phone.Tap("button: Search line");
            Assert.Contains("list (1 rows)", phone.Screen);
            Assert.Contains("label: Obras y Casas", phone.TapRow("Obras y Casas"));
        }

        [Fact]
        public void SavingPutsTheValuesTypedAndTheCommentsOnTheServerAndInSalesWork()
        {
            var works = ServerWorks;
            var comments = (JArray)Start.Server.Data["comments"];
            // The clones are taken before the phone starts, so the finally block can swap them
            // into the server data in place of the arrays the save changed.
            var worksBefore = works.DeepClone();
            var commentsBefore = comments.DeepClone();
            try
            {
                var phone = NewOpportunityFor("Materiales Sierra");
                // This reads the text after "label: " on the second screen line. It is the same
                // value that the first test matches with a six-digit pattern.
                var reportNum = phone.Screen.Split('\n')[1].Split("label: ")[1].Trim();
                phone.Type("entry [Volume]", "33");
                // "pick <element> <index>" selects an option by its 0-based index. Find locates
                // the picker by its option list. Index 2 here is saved as ClientTypeId 3, and
                // index 2 on the project picker as ProyectId 3.
                phone.Send("pick " + phone.Find("(0) Residencial") + " 2");
                // Option index 1, labelled "12", is saved as WeightId 14002.
                phone.Send("pick " + phone.Find("(0) 6 (1) 12") + " 1");
                phone.Send("pick " + phone.Find("(0) Sin proyecto") + " 2");
                phone.Type("entry [Sale type]", "3");
                phone.Type("entry [Product type]", "1");
                // Each comment is typed and then added with New before saving. The last assertion
                // expects them on the server in this order.
                foreach (var text in new[] { "Pide muestras", "Llamar el lunes" })
                {
                    phone.Tap("button: Comments");
                    phone.Type("entry [Comments]", text);
                    phone.Tap("button: New");
                }

                var screen = phone.Tap("button: Save");

                Assert.Contains("== SalesWorkPage", screen);
                Assert.Contains(": Materiales Sierra | Lucía Garza | Tubería PVC | 1 - Open", screen);
                Assert.Contains("NOTICE: Opportunity saved (En evaluación)", screen);
                // Single also fails if the save produced two rows for this client and family.
                // FamilyId is cast to int? so that a row without it compares as null instead of
                // throwing.
                var row = works.Single(s => (int)s["ClientId"] == 12346 && (int?)s["FamilyId"] == 14);
                // Both values are parsed as numbers, so a difference in leading zeros between the
                // screen and the server does not matter.
                Assert.Equal(int.Parse(reportNum), int.Parse((string)row["RecordNum"]));
                Assert.Equal(new[] { 2, 3, 33, 14002, 3, 3, 1 },
                    new[] { "LineId", "ClientTypeId", "Volumn", "WeightId", "ProyectId", "SalesTypeId", "ProductTypeId" }.Select(f => (int)row[f]));
                Assert.True(Db.Table<DBSaleWork>().Single(s => s.RecordNum == (string)row["RecordNum"]).Synced);
                Assert.Equal(new[] { "Pide muestras", "Llamar el lunes" }, comments.Where(c => (string)c["RecordNum"] == (string)row["RecordNum"]).Select(c => (string)c["Message"]));
            }
            finally
            {
                works.Replace(worksBefore);
                comments.Replace(commentsBefore);
            }
        }

        [Fact]
        public void AClosingStatusAsksForTheGainAndSpecifyTextItsReasonNeedsAndSavesThem()
        {
            var works = ServerWorks;
            var before = works.DeepClone();
            try
            {
                var phone = NewOpportunityFor("Ferretería La Llave");
                // Before any status is chosen, the screen shows the Specify entry and no reason
                // list.
                Assert.Contains("entry [Specify]", phone.Screen);
                Assert.DoesNotContain("(0) Precio", phone.Screen);

                // Index 0 of the status picker shows the reasons and hides Specify.
                var screen = phone.Send("pick " + phone.Find("picker [Status]") + " 0");
                Assert.Contains("(0) Precio", screen);
                Assert.DoesNotContain("entry [Specify]", screen);

                // Index 1 is the status that the saved row later shows as "Perdida". For it, both
                // Specify and a reason are filled in: reason index 2 is saved as GainReasonId 3.
                phone.Send("pick " + phone.Find("picker [Status]") + " 1");
                phone.Type("entry [Specify]", "Eligió otra marca");
                phone.Send("pick " + phone.Find("(0) Precio") + " 2");
                screen = phone.Tap("button: Save");

                Assert.Contains(": Ferretería La Llave | Pedro Luna | Tubería PVC | Perdida", screen);
                Assert.Contains("NOTICE: Opportunity saved (Perdida)", screen);
                var row = works.Single(s => (int)s["ClientId"] == 12347 && (int?)s["FamilyId"] == 14);
                Assert.Equal(2, (int)row["CloseStatusId"]);
                Assert.Equal(3, (int)row["GainReasonId"]);
                Assert.Equal("Eligió otra marca", (string)row["Specify"]);
                Assert.Equal(6, (int)row["ConquestStatusValue"]);
                // Only the presence of CloseDate is checked, since its value comes from the clock.
                Assert.NotNull((string)row["CloseDate"]);
            }
            finally
            {
                works.Replace(before);
            }
        }

        [Fact]
        public void WithoutAClientOrWhenTheServerRefusesItTheScreenStaysAndTheLogSaysWhy()
        {
            var works = ServerWorks;
            var before = works.DeepClone();
            // This server row for client 12346 and family 14 exists before sign-in. The later save
            // of a new opportunity for the same pair is then refused.
            works.Add(new JObject { ["RecordNum"] = "0000999", ["ClientId"] = 12346, ["ClientName"] = "Materiales Sierra", ["FamilyId"] = 14, ["UserId"] = 101, ["ConquestStatusValue"] = 1 });
            try
            {
                var phone = Start.SignedIn("ana");
                phone.Menu("Sales Work");
                phone.Tap("toolbar: New");
                // Saving with no client picked stays on RequestPage and logs a failed customer
                // lookup for ClientId 0.
                Assert.Contains("== RequestPage", phone.Tap("button: Save"));
                Assert.Contains(Db.Table<DBLog>().ToList(), l => l.Descripcion.Contains("ClientId 0 no retornó un registro DBCustomer"));

                phone.Tap("button: Search client");
                phone.TapRow("Materiales Sierra");
                var screen = phone.Tap("button: Save");

                Assert.Contains("ALERT: Error | This client already has an open opportunity for that family.", screen);
                // Dismissing the alert returns to the unsaved form.
                Assert.Contains("== RequestPage", phone.Send("ok"));
                Assert.Contains(Db.Table<DBLog>().ToList(), l => l.Descripcion.Contains("ERROR_DOUBLEITEM"));
                // Exactly one local row exists for the pair, so the refused opportunity was not
                // stored beside the existing one.
                Assert.Equal(1, Db.Table<DBSaleWork>().Count(s => s.ClientId == 12346 && s.FamilyId == 14));
            }
            finally
            {
                works.Replace(before);
            }
        }
    }
}
