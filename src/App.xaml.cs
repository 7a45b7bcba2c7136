/*
 * Creates the application, keeps the instance in a static property, picks the display language
 * from the device culture and shows the shell as the main page; the lifecycle handlers are empty.
 */
using System.Globalization;
using CRM.Services;
using Xamarin.Forms;

namespace CRM
{
    public partial class App : Application
    {
        private static Application _thisApp;

        public static Application ThisApp
        {
            get { return _thisApp; }
            private set { _thisApp = value; }
        }

        public App()
        {
            InitializeComponent();
            ThisApp = this;
            // Any Spanish culture, such as es-MX, has the two-letter name "es" and selects
            // Spanish; every other language falls back to English.
            CurrentLanguage.SetLanguage(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "es" ? "SPANISH" : "ENGLISH");
            MainPage = new AppShell();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
