/*
 * These tests cover client search by name and by an id code, the error for a malformed code,
 * refreshing from the server, and phone line search against stored lines. A client added on the
 * server during a test is removed again in finally.
 */
using System.Linq;
using CRM.Models;
using CRM.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CRM.Tests
{
    /// <summary>The client search and the phone line search.</summary>
    public class SearchTests
    {
        [Fact]
        public void ClientsFilterByNameAndByIdCodeAndOpenTheTappedOne()
        {
            var phone = Start.SignedIn("ana");
            // Sign-in has already stored three clients, and the search page lists all of them.
            Assert.Contains("list (3 rows)", phone.Send("go //SearchClientPage"));

            // "con" narrows the list to one client, while the shorter "co" matches all three.
            var screen = phone.Type("search", "con");
            Assert.Contains("list (1 rows)", screen);
            Assert.Contains("Constructora del Valle | 12345", screen);
            Assert.Contains("list (3 rows)", phone.Type("search", "co"));
            // An id code ending in the client number 12347 finds exactly that client.
            screen = phone.Type("search", "u12_12347");
            Assert.Contains("list (1 rows)", screen);

            screen = phone.Send("tap " + phone.Find("list") + ".1");
            Assert.Contains("== EditClientPage", screen);
            Assert.Contains("label: 12347", screen);
            Assert.Contains("label: Ferretería La Llave", screen);
        }

        [Fact]
        public void AFiveCharacterIdCodeThatIsNoNumberAlertsAndShowsAllClients()
        {
            var phone = Start.SignedIn("ana");
            phone.Send("go //SearchClientPage");

            // The five characters after the prefix are not digits. The page raises a URI alert,
            // keeps the full list and logs the error.
            var screen = phone.Type("search", "u12_abcde");

            Assert.Contains("ALERT: URI Exception", screen);
            Assert.Contains("list (3 rows)", screen);
            Assert.Contains(DBHelper.Database.Connection.Table<DBLog>().ToList(), l => l.Descripcion.Contains("URI Exception"));
        }

        [Fact]
        public void RefreshBringsAClientAddedOnTheServer()
        {
            var phone = Start.SignedIn("ana");
            phone.Send("go //SearchClientPage");
            var clients = (JArray)Start.Server.Data["clients"];
            var added = JObject.FromObject(new { ClientId = 19001, SelvinixId = "7019001", ClientName = "Nueva Obra", VendedorId = "101" });
            // The server's data is changed under a lock on the data object itself. The same lock
            // is held in finally when the row is removed.
            lock (Start.Server.Data) clients.Add(added);
            try
            {
                // Updates downloads the clients again, which brings in the added row.
                var screen = phone.Tap("toolbar: Updates");
                Assert.Contains("list (4 rows)", screen);
                Assert.Contains("Nueva Obra | 19001", screen);
            }
            finally
            {
                // Remove detaches the added object from the array.
                lock (Start.Server.Data) added.Remove();
            }
        }

        [Fact]
        public void StoredLinesAreFoundByTenDigitsWithoutARefresh()
        {
            var phone = Start.SignedIn("ana");
            phone.Send("go //SearchLinePage");

            // A ten-digit query returns stored lines without a refresh, while the nine-digit query
            // returns none.
            Assert.Contains("list (1 rows)", phone.Type("search", "8181000002"));
            Assert.Contains("list (0 rows)", phone.Type("search", "528181000"));
            var screen = phone.Type("search", "5261410000");
            Assert.Contains("list (2 rows)", screen);
            screen = phone.Send("tap " + phone.Find("list") + ".2");

            Assert.Contains("== EditLinePage", screen);
            Assert.Contains("label: 5", screen);
            Assert.Contains("label: 526141000005", screen);
            Assert.Equal(12349, DBHelper.Database.Connection.Table<DBLine>().First(l => l.Id == 5).ClientId);
        }
    }
}
