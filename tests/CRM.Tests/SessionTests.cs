/*
 * These tests cover sign-in, a failed sign-in, logout, and the data update from Settings, both
 * online and offline. Each test checks the resulting screen together with the local tables, the
 * stored settings or the log.
 */
using System.Linq;
using CRM.Models;
using CRM.Services;
using Xunit;

namespace CRM.Tests
{
    /// <summary>Login, Home, Settings and About.</summary>
    public class SessionTests
    {
        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        [Fact]
        public void LoginWithTheRightPasswordShowsTheVendorsMonthOnHome()
        {
            var phone = Start.SignedIn("ana");

            Assert.Contains("== HomePage", phone.Screen);
            // The figures on Home come from the signed-in vendor's downloaded data. Here the third
            // equals the first minus the second: 160,004 − 136,003 = 24,001.
            Assert.Contains("label: 160,004", phone.Screen);
            Assert.Contains("label: 136,003", phone.Screen);
            Assert.Contains("label: 24,001", phone.Screen);
            Assert.Equal("Ana López", Settings.UserPersonName);
            Assert.Equal(3, Db.Table<DBClient>().Count());
            Assert.Equal(5, Db.Table<DBFamily>().Count());
        }

        [Fact]
        public void AWrongPasswordAlertsAndEmptiesTheFields()
        {
            // This phone is started but not signed in. Entries 1 and 2 are the user and the
            // password.
            var phone = Start.Phone(out _);
            phone.Type("entry", "ana", 1);
            phone.Type("entry", "wrong", 2);

            var screen = phone.Tap("button: Login");
            Assert.Contains("ALERT: Alerta | Credenciales incorrectas [cancel: Aceptar]", screen);

            screen = phone.Send("ok");
            Assert.Contains("== LoginPage", screen);
            // An emptied entry ends its line with "entry:", so two such lines mean both fields
            // were cleared.
            Assert.Equal(2, screen.Split('\n').Count(l => l.TrimEnd().EndsWith("entry:")));
            // A failed login downloads nothing, so the client type table stays empty.
            Assert.Equal(0, Db.Table<DBClientType>().Count());
        }

        [Fact]
        public void LogoutEmptiesTheLocalTablesAndShowsTheLogin()
        {
            var phone = Start.SignedIn("ana");
            phone.Menu("Settings");

            var screen = phone.Tap("button: Log out");

            Assert.Contains("== LoginPage", screen);
            // A sum of zero means each of the four tables is empty.
            Assert.Equal(0, Db.Table<DBClient>().Count() + Db.Table<DBSaleWork>().Count() + Db.Table<DBFamily>().Count() + Db.Table<DBVendorSale>().Count());
            Assert.Equal("", Settings.UserName);
        }

        [Fact]
        public void UpdateDownloadsTheDataAgainOnAbout()
        {
            var phone = Start.SignedIn("ana");
            phone.Menu("Settings");
            // The clients are deleted locally first, so finding three afterwards shows that
            // Updates downloaded them again.
            Db.DeleteAll<DBClient>();

            var screen = phone.Tap("button: Updates");

            Assert.Contains("== AboutPage", screen);
            Assert.Matches(@"label: \d\d/\d\d/\d{4} \d\d:\d\d:\d\d", screen);
            Assert.Equal(3, Db.Table<DBClient>().Count());
        }

        [Fact]
        public void UpdateOfflineAsksToRetryAndLogsTheFailure()
        {
            var phone = Start.SignedIn("ana");
            phone.Menu("Settings");
            // The network is switched back on only at the end of the test.
            phone.Send("network off");

            var screen = phone.Tap("button: Updates");
            Assert.Contains("[ok: Повтор] [cancel: Отмена]", screen);
            screen = phone.Send("cancel");

            Assert.Contains("== SettingsPage", screen);
            // The failure is logged at Nivel 1.
            Assert.Contains(Db.Table<DBLog>().ToList(), l => l.Nivel == 1 && l.Descripcion.Contains("не выполнено"));
            phone.Send("network on");
        }
    }
}
