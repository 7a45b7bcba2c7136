using System;
using System.IO;
using Phone;
using Xunit;

// Xamarin.Forms keeps one application per process: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CRM.Tests
{
    /// <summary>Starts the app on the phone stand-in with a data folder of its own.</summary>
    public static class Start
    {
        public static PhoneDevice Phone(out string firstScreen)
        {
            var data = Path.Combine(Path.GetTempPath(), "crm-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("CRM_DATA_DIR", data);
            var phone = new PhoneDevice();
            firstScreen = phone.Start();
            return phone;
        }
    }
}
