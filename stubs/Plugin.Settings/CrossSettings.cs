// Stand-in for Xam.Plugins.Settings (Plugin.Settings), which NuGet does not serve here: only the
// members the app calls, handing on to the phone's preferences (Xamarin.Essentials.Preferences).
using Xamarin.Essentials;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        int GetValueOrDefault(string key, int defaultValue);
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        System.DateTime GetValueOrDefault(string key, System.DateTime defaultValue);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, System.DateTime value);
        void Clear();
    }
}

namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        public static ISettings Current { get; } = new PreferencesSettings();

        class PreferencesSettings : ISettings
        {
            public int GetValueOrDefault(string key, int defaultValue) => Preferences.Get(key, defaultValue);
            public string GetValueOrDefault(string key, string defaultValue) => Preferences.Get(key, defaultValue);
            public bool GetValueOrDefault(string key, bool defaultValue) => Preferences.Get(key, defaultValue);
            public System.DateTime GetValueOrDefault(string key, System.DateTime defaultValue) => Preferences.Get(key, defaultValue);
            public bool AddOrUpdateValue(string key, int value) { Preferences.Set(key, value); return true; }
            public bool AddOrUpdateValue(string key, string value) { Preferences.Set(key, value); return true; }
            public bool AddOrUpdateValue(string key, bool value) { Preferences.Set(key, value); return true; }
            public bool AddOrUpdateValue(string key, System.DateTime value) { Preferences.Set(key, value); return true; }
            public void Clear() => Preferences.Clear();
        }
    }
}
