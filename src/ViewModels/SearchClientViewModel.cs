/*
 * Backs a client search screen. ExecuteLoadClientCommand caches every client from DataStore in
 * _allclients. Each SearchText change runs UpdateClientList, which rebuilds Clients from that
 * cache, either by name or by an id code such as u12_12345. Picking a client, or arriving with an
 * ItemId query, pops this page and opens EditClientPage. ItemsRefresh pulls clients from the
 * server, then reloads the cache, and asks to retry when offline.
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
    public class SearchClientViewModel : BaseViewModel
    {
        private string itemId;
        private List<DBClient> _allclients = new List<DBClient>();
        private ObservableCollection<DBClient> _clients;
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
        /// The query is split on '_'. For example, "42_a_b" pops this page and opens EditClientPage
        /// with ItemId 42 and FullName "b", while a first part of "x" only pops. An empty query
        /// does nothing. A null query, or one with fewer than three parts whose first part is not
        /// x, ends in the catch.
        /// </summary>
        private async void LoadItemId(string query)
        {
            itemId = query;
            try
            {
                if (itemId.Length > 0)
                {
                    string[] parametr = itemId.Split('_');
                    if (parametr[0] != "x")
                    {
                        await Shell.Current.Navigation.PopAsync();
                        // The name goes as a navigation parameter, as in OnItemSelected.
                        await Shell.Current.GoToAsync($"{nameof(EditClientPage)}?{nameof(EditClientViewModel.ItemId)}={parametr[0]}", new Dictionary<string, object> { [nameof(EditClientViewModel.FullName)] = parametr[2] });
                    }
                    else
                    {
                        await Shell.Current.Navigation.PopAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message, "Failed to load Item");
            }
        }

        /// <summary>
        /// UpdateClientList either assigns a new collection here or, for an id match, refills the
        /// current one in place.
        /// </summary>
        public ObservableCollection<DBClient> Clients
        {
            get => _clients;
            set => SetProperty(ref _clients, value);
        }

        /// <summary>
        /// Write-only; every assignment filters the cached list again at once.
        /// </summary>
        public string SearchText
        {

            set
            {
                _searchText = value;
                UpdateClientList();
            }
        }

        public Command LoadItemsCommand { get; }
        public Command UpdateItemsCommand { get; }
        public Command<DBClient> ItemTapped { get; }

        public SearchClientViewModel()
        {
            // Times the constructor for the debug output; 1.234 s prints as 00:00:01.23.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            Title = "Поиск клиента";
            _clients = new ObservableCollection<DBClient>();

            LoadItemsCommand = new Command(async () => await ExecuteLoadClientCommand());
            ItemTapped = new Command<DBClient>(OnItemSelected);

            UpdateItemsCommand = new Command(() => { ItemsRefresh(); });

            sw.Stop();
            TimeSpan ts = sw.Elapsed;
            string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
            System.Diagnostics.Debug.WriteLine("Запись SearchClientViewModel в " + elapsedTime);
        }

        /// <summary>
        /// A null argument is ignored. The search page is popped first so the editor takes its
        /// place on the stack; the id goes in the query string and the name in the parameter
        /// dictionary.
        /// </summary>
        async void OnItemSelected(DBClient client)
        {
            try
            {
                if (client == null)
                    return;

                var ret_page = new Dictionary<string, object>
                {
                    [nameof(EditClientViewModel.FullName)] = client.ClientName
                };

                await Shell.Current.Navigation.PopAsync();
                await Shell.Current.GoToAsync($"{nameof(EditClientPage)}?{nameof(EditClientViewModel.ItemId)}={client.id}", ret_page);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message, "Failed to load Item");
            }
        }

        private void UpdateClientList()
        {
            int idClient = 0;
            string search = _searchText?.ToLower();
            // Under three characters, or null, the full list is shown.
            if (_searchText != null && _searchText.Length >= 3)
            {
                // search get id [u12_12345]
                string[] search_id = _searchText.Split('_');
                // Text with exactly one '_' is treated only as an id code, never as a name. If it
                // does not start with "u" with five characters after the '_', the list is left as
                // it was.
                if (search_id.Length == 2)
                {
                    if (search_id[0].StartsWith("u") && search_id[1].Length == 5)
                    {
                        try
                        {
                            // "u12_12345" gives 12345. Text like "u1_12a45" fails to parse, is
                            // reported, and leaves idClient at 0.
                            idClient = Convert.ToInt32(search_id[1]);
                        }
                        catch (Exception ex)
                        {
                            Analytics.TrackEvent("Client " + DataStore.CurrentLogin + " SearchClientViewModel-UpdateClientList URI Exception: " + ex.Message);
                            UserDialogs.Instance.Alert(ex.Message, "URI Exception", "OK");
                        }
                        // An id of 0 shows the full list, whether from a failed parse or from
                        // "00000". An id with no matching client leaves the list unchanged.
                        if (idClient != 0)
                        {
                            // _allclients is empty until the first load finishes, which filters
                            // again with the text typed so far.
                            var updateclient = _allclients.FirstOrDefault(i => i.id == idClient);
                            if (updateclient != null)
                            {
                                _clients.Clear();
                                _clients.Add(updateclient);
                            }
                        }
                        else
                        {
                            Clients = new ObservableCollection<DBClient>(_allclients);
                        }
                    }

                }
                else
                {
                    // Both sides are lower-cased, so "abc" matches a name containing "ABC".
                    Clients = new ObservableCollection<DBClient>(_allclients.Where(i => i.ClientName.ToLower().Contains(search)));
                }
            }
            else
            {
                Clients = new ObservableCollection<DBClient>(_allclients);
            }
        }

        async Task ExecuteLoadClientCommand()
        {
            // IsBusy is reset in finally, even when the load fails.
            IsBusy = true;

            try
            {
                _clients.Clear();
                
                // If the call throws, _allclients keeps its earlier contents.
                _allclients = new List<DBClient>(await DataStore.GetClientsAsync(1, true));
                UpdateClientList();

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
                // The error goes to Analytics with the current login and to an alert; no exception
                // leaves the method.
                Analytics.TrackEvent("Client " + DataStore.CurrentLogin + " SearchClientViewModel-ExecuteLoadClientCommand Exception: " + ex.Message);
                UserDialogs.Instance.Alert(ex.Message, "ExecuteLoadClientCommand", "OK");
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
                res = await db.WriteDBlog("Команда: Обновление списка клиентов", 4);
            }
            if (ConnectionState.CheckConnection())
            {
                // The server fetch is awaited before the local reload.
                APIConnect connect = new APIConnect();
                await connect.GetClients(DataStore.User.access_token, DataStore.User.id, true);
                _clients.Clear();
                await ExecuteLoadClientCommand();
            }
            else
            {
                // Retry calls ItemsRefresh again without awaiting it. The failure entry below is
                // written whether or not Retry is chosen.
                bool response = await UserDialogs.Instance.ConfirmAsync("Необходимо интерент соединение", "Обновление списка клиентов", "Повтор", "Отмена");

                if (response == true)
                {
                    ItemsRefresh();
                }
                using (var db = new SQLiteDb())
                {
                    res = await db.WriteDBlog("Обновление списка клиентов не выполнено.", 1);
                }
            }
        }
    }
}
