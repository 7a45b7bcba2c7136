/*
 * Backs a phone-number search screen. ExecuteLoadLinesCommand caches lines from DataStore in
 * _allLines. Each SearchText change runs UpdateLineList, which shows only the lines whose number
 * contains the typed text once it reaches ten characters. Picking a line, or arriving with an
 * ItemId query, pops this page and opens EditLinePage with the line id and phone number.
 * ItemsRefresh fetches lines from the server through APIConnect, then reloads, and asks to retry
 * when offline.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;

using Xamarin.Forms;
using Acr.UserDialogs;

using CRM.Models;
using CRM.Views;
using CRM.Services;

namespace CRM.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public class SearchLineViewModel : BaseViewModel
    {
        private string itemId;
        private List<DBLine> _allLines;
        private ObservableCollection<DBLine> _lines;
        private string _searchText;

        /// <summary>
        /// Write-only; Shell sets it from the ItemId query parameter, and each assignment runs
        /// LoadItemId.
        /// </summary>
        public string ItemId
        {
            set => LoadItemId(value);
        }

        /// <summary>
        /// Both values go in the query string here. For example, "7_a_b" pops this page and opens
        /// EditLinePage with ItemId 7 and PhoneNumber "b". An empty query does nothing. A null
        /// query, or one with fewer than three parts, ends in the catch, which only writes to debug
        /// output.
        /// </summary>
        private async void LoadItemId(string query)
        {
            itemId = query;
            try
            {
                if (itemId.Length > 0)
                {
                    string[] parametr = itemId.Split('_');
                    await Shell.Current.Navigation.PopAsync();
                    await Shell.Current.GoToAsync($"{nameof(EditLinePage)}?{nameof(EditLineViewModel.ItemId)}={parametr[0]}&{nameof(EditLineViewModel.PhoneNumber)}={parametr[2]}");
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message, "Failed to load Item");
            }
        }

        public ObservableCollection<DBLine> Lines
        {
            get => _lines;
            set => SetProperty(ref _lines, value);
        }

        public string SearchText
        {

            // Every assignment filters again at once.
            set
            {
                _searchText = value;
                UpdateLineList();
            }
        }
        public Command UpdateItemsCommand { get; }
        public Command LoadItemsCommand { get; }
        public Command<DBLine> ItemTapped { get; }

        public SearchLineViewModel()
        {

            Title = "Поиск телефонного номера";
            _lines = new ObservableCollection<DBLine>();
            // ItemTapped - запускается при нажатии на кнопку 1 раз
            ItemTapped = new Command<DBLine>(OnItemSelected);

            UpdateItemsCommand = new Command(() => { ItemsRefresh(); });
            LoadItemsCommand = new Command(async () => await ExecuteLoadLinesCommand());
        }

        /// <summary>
        /// A null argument is ignored. The search page is popped before the editor is pushed; the
        /// id goes in the query string and the number in the parameter dictionary.
        /// </summary>
        async void OnItemSelected(DBLine line)
        {
            try
            {
                if (line == null)
                    return;

                var ret_page = new Dictionary<string, object>
                {
                    [nameof(EditLineViewModel.PhoneNumber)] = line.PhoneNumber
                };

                await Shell.Current.Navigation.PopAsync();
                await Shell.Current.GoToAsync($"{nameof(EditLinePage)}?{nameof(EditLineViewModel.ItemId)}={line.LineID}", ret_page);

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message, "Failed to load Item");
            }

        }
        private void UpdateLineList()
        {
            // Below ten characters, or null, the list is emptied rather than showing every line.
            if (_searchText != null && _searchText.Length >= 10)
            {
                // This is a plain substring match with no normalisation, so the typed format must
                // match the stored one. _allLines is filled by ExecuteLoadLinesCommand when the
                // screen appears and after a refresh.
                Lines = new ObservableCollection<DBLine>(_allLines.Where(i => i.PhoneNumber.Contains(_searchText)));
            }
            else
            {
                Lines = new ObservableCollection<DBLine>();
            }
        }

        /// <summary>
        /// Both commands use the default idClient of 0, which is passed straight to GetLinesAsync.
        /// </summary>
        async Task ExecuteLoadLinesCommand(int idClient = 0)
        {
            // IsBusy is reset in finally, even when the load fails.
            IsBusy = true;

            try
            {
                _lines.Clear();

                // If the call throws, _allLines keeps its earlier value.
                _allLines = new List<DBLine>(await DataStore.GetLinesAsync(true, idClient));

                UpdateLineList();

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
                // The error and stack trace go to Analytics and an alert; no exception leaves the
                // method.
                Analytics.TrackEvent("User " + DataStore.CurrentLogin + " SearchLineViewModel-ExecuteLoadLineCommand Exception: " + ex.Message + " Stack:" + ex.StackTrace);
                UserDialogs.Instance.Alert(ex.Message, "ExecuteLoadLinesCommand Exception", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        async void ItemsRefresh()
        {
            bool res;
            using (var db = new SQLiteDb())
            {
                res = await db.WriteDBlog("Команда: Обновление списка телефонных номеров", 4);
            }
            if (ConnectionState.CheckConnection())
            {
                APIConnect connect = new APIConnect();
                // The server fetch is awaited before the local reload.
                await connect.GetLines(DataStore.User.access_token, DataStore.User.id, true);
                _lines.Clear();
                await ExecuteLoadLinesCommand();
            }
            else
            {
                // Retry calls ItemsRefresh again without awaiting it. The failure entry below is
                // written whether or not Retry is chosen.
                bool response = await UserDialogs.Instance.ConfirmAsync("Необходимо интерент соединение", "Обновление списка телефонных номеров", "Повтор", "Отмена");

                if (response == true)
                {
                    ItemsRefresh();
                }
                using (var db = new SQLiteDb())
                {
                    res = await db.WriteDBlog("Обновление списка телефонных номеров не выполнено.", 1);
                }
            }
        }
    }
}
