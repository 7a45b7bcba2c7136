using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using CRM.Services;
using CrmService;
using Phone;
using Xunit;

// Xamarin.Forms keeps one application per process: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CRM.Tests
{
    /// <summary>Starts the app on the phone stand-in with a data folder of its own, against the
    /// web service stand-in, which runs in-process on a free loopback port.</summary>
    public static class Start
    {
        static readonly Lazy<CrmServer> server = new Lazy<CrmServer>(() =>
        {
            var s = new CrmServer(CrmServer.DefaultDataFile);
            Environment.SetEnvironmentVariable("CRM_SERVICE_URL", s.BaseUrl);
            return s;
        });

        public static CrmServer Server => server.Value;

        /// <summary>A new data folder, as on a new phone: the app's database opens there next.</summary>
        public static void NewPhoneData()
        {
            current?.Stop();
            _ = Server;
            Environment.SetEnvironmentVariable("CRM_DATA_DIR", Path.Combine(Path.GetTempPath(), "crm-tests", Guid.NewGuid().ToString("N")));
            var field = typeof(DBHelper).GetField("database", BindingFlags.NonPublic | BindingFlags.Static);
            (field.GetValue(null) as DBHelper)?.Connection?.Close();
            field.SetValue(null, null);
        }

        static PhoneDevice current;

        public static PhoneDevice Phone(out string firstScreen)
        {
            NewPhoneData();
            current = new PhoneDevice();
            firstScreen = current.Start();
            return current;
        }

        /// <summary>The app started and signed in as the user (password "secret"), on Home.</summary>
        public static PhoneDevice SignedIn(string user = "ana")
        {
            var phone = Phone(out _);
            phone.Type("entry", user, 1);
            phone.Type("entry", "secret", 2);
            phone.Tap("button: Login");
            return phone;
        }

        /// <summary>The number of the n-th element of the last screen whose line holds the text.</summary>
        public static string Find(this PhoneDevice phone, string text, int n = 1)
        {
            var lines = phone.Screen.Split('\n').Where(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\d+ ")).ToList();
            Assert.True(lines.Count >= n, $"no '{text}' on the screen:\n{phone.Screen}");
            return lines[n - 1].Trim().Split(' ')[0];
        }

        /// <summary>Opens the item of the app's menu (flyout) with that title.</summary>
        public static string Menu(this PhoneDevice phone, string title)
        {
            var menu = phone.Send("menu");
            return phone.Send("menu " + Regex.Match(menu, $@"\((\d+)\) {title}\b").Groups[1].Value);
        }

        public static string Tap(this PhoneDevice phone, string text, int n = 1) => phone.Send("tap " + phone.Find(text, n));

        /// <summary>Taps the first list row of the last screen whose line holds the text.</summary>
        public static string TapRow(this PhoneDevice phone, string text)
        {
            var row = phone.Screen.Split('\n').Where(l => l.Contains(text)).Select(l => Regex.Match(l, @"^\s*(\d+\.\d+): ")).FirstOrDefault(m => m.Success);
            Assert.True(row != null, $"no row '{text}' on the screen:\n{phone.Screen}");
            return phone.Send("tap " + row.Groups[1].Value);
        }

        public static string Type(this PhoneDevice phone, string element, string text, int n = 1) => phone.Send($"type {phone.Find(element, n)} {text}");
    }
}
