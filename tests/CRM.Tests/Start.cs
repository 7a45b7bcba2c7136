using System;
using System.IO;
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
            _ = Server;
            Environment.SetEnvironmentVariable("CRM_DATA_DIR", Path.Combine(Path.GetTempPath(), "crm-tests", Guid.NewGuid().ToString("N")));
            var field = typeof(DBHelper).GetField("database", BindingFlags.NonPublic | BindingFlags.Static);
            (field.GetValue(null) as DBHelper)?.Connection?.Close();
            field.SetValue(null, null);
        }

        public static PhoneDevice Phone(out string firstScreen)
        {
            NewPhoneData();
            var phone = new PhoneDevice();
            firstScreen = phone.Start();
            return phone;
        }
    }
}
