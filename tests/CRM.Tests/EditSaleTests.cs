/*
 * Drives the opportunity editor through the text phone: each test signs in, opens the first row of
 * the Sales Work list and then checks the returned screen text, whose lines follow the formats
 * Render writes, such as "label:", "entry [hint]:", a picker with its numbered choices, and
 * "ALERT: title | message". An open alert blocks every other command, so each alert asserted here
 * is answered with ok before the next step. Tests that change the server's JSON in
 * Start.Server.Data copy the row first, or remove what they added, in finally, so later tests see
 * the same data. Results are checked in three places: the screen, the local SQLite tables through
 * Db, and the server's JSON.
 */
using System.Linq;
using CRM.Models;
using CRM.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>The opportunity editor (DetailPage) and its comments.</summary>
    public class EditSaleTests
    {
        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        static Phone.PhoneDevice FirstProspect()
        {
            var phone = Start.SignedIn("ana");
            phone.Menu("Sales Work");
            // "tap N.1" takes the TapRow path with row 1 and no button index, which taps the
            // list's first row rather than a button inside it.
            phone.Send("tap " + phone.Find("list") + ".1");
            return phone;
        }

        [Fact]
        public void ASaleOpensWithItsFields()
        {
            var screen = FirstProspect().Screen;

            Assert.Contains("label: 0000101", screen);
            Assert.Contains("entry [Client ID]: 700000001", screen);
            Assert.Contains("entry [Contact]: Jorge Salas", screen);
            Assert.Contains("entry [Phone]: 8181000001", screen);
            Assert.Contains("label: Ingeniería Norte", screen);
            // A picker line shows the selected item, two spaces, then its numbered choices, so
            // this means the selected item is Tubería and it is also choice 0; the parentheses are
            // escaped because this is a regex.
            Assert.Matches(@"picker: Tubería  \(0\) Tubería", screen);
            Assert.Matches(@"picker: Vivienda  \(0\) Sin proyecto", screen);
        }

        [Fact]
        public void SearchingAClientByMegaIdFillsItsContactOrSaysWhatIsWrong()
        {
            var phone = FirstProspect();

            phone.Type("entry [Client ID]", "");
            Assert.Contains("ALERT: Alerta | Ingrese el numero de mega", phone.Tap("button: Search client"));
            // Any command other than ok, cancel, choose or network throws while the alert is open,
            // so it has to be answered before typing again.
            phone.Send("ok");

            phone.Type("entry [Client ID]", "700000004");
            var screen = phone.Tap("button: Search client");
            Assert.Contains("ALERT: Alerta | 700000004 Hidráulica Chihuahua", screen);
            Assert.Contains("entry [Contact]: Marta Ibarra", screen);
            Assert.Contains("entry [Phone]: 6141000004", screen);
            Assert.NotNull(Db.Table<DBClient>().FirstOrDefault(c => c.SelvinixId == "700000004"));
        }

        [Fact]
        public void SearchingALineByIdShowsItsNameOrThatItIsUnknown()
        {
            var phone = FirstProspect();

            phone.Type("entry [Line]", "99");
            Assert.Contains("ALERT: Alerta | La línea número 99 no se encuentra registrada en el sistema", phone.Tap("button: Search line"));
            phone.Send("ok");

            phone.Type("entry [Line]", "2");
            Assert.Contains("label: Obras y Casas", phone.Tap("button: Search line"));
        }

        [Fact]
        public void ClosingASaleAsWonSavesItOnTheServerAndOpensItsClosing()
        {
            var phone = FirstProspect();
            var row = (JObject)Start.Server.Data["saleWorks"].First(s => (string)s["RecordNum"] == "0000101");
            // The server row is shared by every test, so a deep copy is kept and put back in
            // finally even when an assertion fails.
            var before = row.DeepClone();
            try
            {
                phone.Send("pick " + phone.Find("picker [Status]") + " 0");
                // Picks index 1 in the picker whose choices begin with "(0) Precio"; the pickers
                // are found by their text rather than by a fixed element number.
                phone.Send("pick " + phone.Find("(0) Precio") + " 1");

                var screen = phone.Tap("button: Save");

                Assert.Contains("== CloseSalesPage", screen);
                Assert.Contains(".1: Constructora del Valle | ", screen);
                Assert.Equal(1, (int)row["CloseStatusId"]);
                Assert.Equal(2, (int)row["GainReasonId"]);
                Assert.Equal(5, Db.Table<DBSaleChange>().Single().StageId);
            }
            finally
            {
                row.Replace(before);
            }
        }

        [Fact]
        public void AChangeSavedWithTheServiceAwayOutlastsTheNextDownloadAndGoesWithTheNextSync()
        {
            var phone = FirstProspect();
            var row = (JObject)Start.Server.Data["saleWorks"].First(s => (string)s["RecordNum"] == "0000101");
            var before = row.DeepClone();
            var service = System.Environment.GetEnvironmentVariable("CRM_SERVICE_URL");
            try
            {
                phone.Type("entry [Volume]", "999");
                // Port 1 on the loopback address makes the save's request fail, so the change
                // stays only in the local database; the URL is restored straight after the tap so
                // the later menu navigation and Sync reach the server again.
                System.Environment.SetEnvironmentVariable("CRM_SERVICE_URL", "http://127.0.0.1:1");
                phone.Tap("button: Save");
                System.Environment.SetEnvironmentVariable("CRM_SERVICE_URL", service);

                phone.Menu("Home");
                phone.Menu("Sales Work");
                Assert.Contains("entry [Volume]: 999", phone.TapRow("Constructora del Valle"));
                phone.Send("back");
                phone.Tap("toolbar: Sync");
                Assert.Equal(999, (int)row["Volumn"]);
            }
            finally
            {
                // Restored a second time here because an assertion above may throw before the
                // first restore.
                System.Environment.SetEnvironmentVariable("CRM_SERVICE_URL", service);
                row.Replace(before);
            }
        }

        [Fact]
        public void ACommentAddedShowsWithTheSalesComments()
        {
            var phone = FirstProspect();
            var comments = (JArray)Start.Server.Data["comments"];
            try
            {
                var screen = phone.Tap("button: Comments");
                // Two comments exist beforehand, so the new one is expected as row 3 (".3:") when
                // the list is opened again.
                Assert.Contains("list (2 rows)", screen);
                phone.Type("entry [Comments]", "Llamar el lunes");
                phone.Tap("button: New");

                screen = phone.Tap("button: Comments");
                Assert.Contains(".3: Llamar el lunes", screen);
                var comment = Db.Table<DBComment>().Single(c => c.Message == "Llamar el lunes");
                Assert.Equal("0000101", comment.RecordNum);
                Assert.Equal("202", comment.Supervisor);
                Assert.Contains(comments, c => (string)c["Message"] == "Llamar el lunes" && (string)c["RecordNum"] == "0000101");
            }
            finally
            {
                // The matches are copied with ToList first because the loop removes them from the
                // same JArray it would otherwise still be enumerating.
                foreach (var added in comments.Where(c => (string)c["Message"] == "Llamar el lunes").ToList())
                    added.Remove();
            }
        }
    }
}
