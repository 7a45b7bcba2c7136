/*
 * Backs the settings screen, titled with the stored "fio" preference. Erase removes five stored
 * preference keys. Logout clears DataStore and then the API state. Update, when online, resets the
 * last-data-update value and goes to AboutPage.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Essentials;
using Acr.UserDialogs;

using CRM.Models;
using CRM.Services;

namespace CRM.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public partial class SettingsViewModel : BaseViewModel
    {
        private string itemId;

        public string ItemId
        {
            set => LoadItemId(value);
        }


        public Command UpdateCommand { get; }
        public Command LogoutCommand { get; }
        public Command EraseCommand { get; }
        public SettingsViewModel()
        {
            // "None" is shown when no "fio" value is stored.
            Title = Preferences.Get("fio", "None");
            LogoutCommand = new Command(ExecuteLogoutCommand);
            EraseCommand = new Command(ExecuteEraseCommand);
            UpdateCommand = new Command(async () => await ExecuteUpdateCommand());
        }

        /// <summary>
        /// Only these five keys are removed; other preferences and stored data stay.
        /// </summary>
        void ExecuteEraseCommand(){
            Preferences.Remove(Settings.LocalSQLKeyLastUpdate);
            Preferences.Remove(Settings.LocalOnlyKeyLastSendWork);
            Preferences.Remove(Settings.LocalOnlyKeyLastDataUpdate);
            Preferences.Remove(Settings.LocalSettingKeySOSData64);
            Preferences.Remove(Settings.LocalSettingKeySOSData);

        }

        void ExecuteLogoutCommand()
        {
            // Blocks the caller until ClearDataStore finishes, so ClearAPI runs only after it.
            DataStore.ClearDataStore().GetAwaiter().GetResult();
            ClearAPI();            
        }
        async Task ExecuteUpdateCommand()
        {
            bool res;
            using (var db = new SQLiteDb())
            {
                res = await db.WriteDBlog("Команда: Обновление данных с сервера CRM.", 4);
            }
            if (ConnectionState.CheckConnection())
            {
                // The reset comes before navigation, so AboutPage opens with the value already at
                // 0.
                Preferences.Set(Settings.LocalOnlyKeyLastDataUpdate, 0);
                // The leading /// makes this an absolute Shell route rather than a push onto the
                // current stack.
                await Shell.Current.GoToAsync("///AboutPage");
            }
            else
            {
                bool response = await UserDialogs.Instance.ConfirmAsync("Необходимо интерент соединение", "Обновление данных с сервера CRM", "Повтор", "Отмена");

                if (response == true)
                {
                    // The retry is not awaited, so the failure entry below is written whether or
                    // not Retry is chosen.
                    ExecuteUpdateCommand();
                }
                using (var db = new SQLiteDb())
                {
                    res = await db.WriteDBlog("Обновление данных с сервера CRM не выполнено.", 1);
                }

            }
        }
    }
}
