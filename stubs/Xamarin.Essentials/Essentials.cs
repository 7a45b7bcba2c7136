// Stand-in for Xamarin.Essentials (the served package throws on netstandard for these, as they are
// the phone's own services). Only the members the app calls: Preferences kept in a JSON file in the
// app's data folder, MainThread through Xamarin.Forms' Device, Connectivity switched by the device
// stand-in, FileSystem.AppDataDirectory from the CRM_DATA_DIR setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("CRM_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CRM");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    public static class Preferences
    {
        static readonly object gate = new object();

        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        /// <summary>
        /// Every read and write loads the whole JSON file again. Values are kept as
        /// invariant-culture strings rather than typed as on a phone.
        /// </summary>
        static Dictionary<string, string> Load()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        static T Read<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                var all = Load();
                if (!all.TryGetValue(key, out var text) || text == null)
                    return defaultValue;
                try { return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture); }
                catch (FormatException) { return defaultValue; }
            }
        }

        static void Write(string key, object value)
        {
            lock (gate)
            {
                var all = Load();
                if (value == null) all.Remove(key);
                else all[key] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
            }
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue);
        public static int Get(string key, int defaultValue) => Read(key, defaultValue);
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);
        public static DateTime Get(string key, DateTime defaultValue) => Read(key, defaultValue);
        public static void Set(string key, string value) => Write(key, value);
        public static void Set(string key, int value) => Write(key, value);
        public static void Set(string key, bool value) => Write(key, value);
        public static void Set(string key, DateTime value) => Write(key, value);

        public static void Remove(string key) => Write(key, null);

        public static void Clear()
        {
            lock (gate)
            {
                if (File.Exists(FilePath)) File.Delete(FilePath);
            }
        }
    }

    public static class MainThread
    {
        public static bool IsMainThread => !Xamarin.Forms.Device.IsInvokeRequired;

        public static void BeginInvokeOnMainThread(Action action) => Xamarin.Forms.Device.BeginInvokeOnMainThread(action);

        public static Task InvokeOnMainThreadAsync(Action action) => Xamarin.Forms.Device.InvokeOnMainThreadAsync(action);
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    /// <summary>
    /// Unlike Xamarin.Essentials, where NetworkAccess is read-only and reported by the system, here
    /// it has a setter and starts at Internet.
    /// </summary>
    public static class Connectivity
    {
        /// <summary>What the phone's network is now; the device stand-in switches it.</summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }
}
