/*
 * Backs the client wallet list: it fills a bindable collection of wallet rows from the local
 * database, filters it by the search text and sets a status line with the last sync time or a
 * message for an empty list. Changing the search text reloads and refilters, and tapping a row
 * opens the wallet detail page with the row's entity id. Two helpers reset the default warehouse,
 * vendor, region, market and team member to zero and go back one page.
 */
using CRM.Models;
using CRM.Resx;
using CRM.Services;
using CRM.SData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public class ClientWalletViewModel : BaseViewModel
    {
        private string itemId;

        /// <summary>
        /// _wallet holds the rows on screen; _walletList keeps the offline list so a reload can
        /// rebuild the view without querying again.
        /// </summary>
        public ObservableCollection<DBWallet> _wallet;
        private List<DBWallet> _walletList;

        public Command<DBWallet> ItemTapped { get; }

        public Command LoadItemsCommand { get; }

        private string _lastSynced;

        private string _search;

        public ClientWalletViewModel()
        {
            LoadItemsCommand = new Command(async () => LoadClients(false));
            ItemTapped = new Command<DBWallet>(OnItemSelected);
            _wallet = new ObservableCollection<DBWallet>();
            _walletList = new List<DBWallet>();
        }

        /// <summary>
        /// Every assignment, including clearing the text, reloads before filtering, so the filter
        /// runs over the full list each time rather than over the previous result.
        /// </summary>
        public string SearchText { get => _search; set { _search = value; LoadClients(false); } }

        public ObservableCollection<DBWallet> Wallet
        {
            get { return _wallet; }
            set { _wallet = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Opens the client's wallet.
        /// </summary>
        async void OnItemSelected(DBWallet item)
        {
            if (item == null)
                return;
            await App.Navigator.PushAsync(typeof(Views.WalletDetailClientPage), new Controls.AdvancedEntry.NavigationModel.NavigationParameters { { "ItemId", item.EntityId } });
        }

        /// <summary>
        /// With reload true the view is rebuilt from the cached _walletList. Otherwise the named
        /// sales users and search type 1 also take the cached list, which is refreshed first only
        /// when offline mode is on, and every other case queries the database directly.
        /// </summary>
        async void LoadClients(bool reload)
        {
            if (reload)
            {
                Wallet = new ObservableCollection<DBWallet>(_walletList);
            }
            else
            {
                if (Settings.IsOfflineEnabled)
                    _walletList = SqlService.ViewClientWallet(AppResources.OwnWHserie, AppResources.ViewOwnWallet).ToList();

                if (Settings.User == "SALESUSER1" || Settings.User == "SALESUSER2")
                {
                    Wallet = new ObservableCollection<DBWallet>(_walletList);
                    // For the named sales users every load also sets the default search type to 8.
                    Settings.DefaultClientSearchType = 8;
                }
                else if (Settings.ClientSearchType == 1)
                {
                    Wallet = new ObservableCollection<DBWallet>(_walletList);
                }
                else
                {
                    Wallet = new ObservableCollection<DBWallet>(SqlService.ViewClientWallet(AppResources.OwnWHserie, AppResources.ViewOwnWallet).ToList());
                }
            }

            // A null search shows every row, and an empty string also keeps them all since
            // Contains("") is true. Matching ignores case over name, email, phone, id and line:
            // searching "ana" keeps a row named "Diana".
            if (_search != null)
            {
                var search = _search.ToLower();
                
                var records = _wallet.Where(c => c.NAME.ToLower().Contains(search) ||
                c.EMAIL.ToLower().Contains(search) || c.PHONE.ToLower().Contains(search) ||
                c.MEGA_ID.ToLower().Contains(search) || c.LINE.ToLower().Contains(search));

                Wallet = new ObservableCollection<DBWallet>(records);
            }

            // The count is taken after filtering, so a search with no matches also shows a no-sync
            // or not-found message; the sync time is shown in UTC on a 12-hour clock.
            if (_wallet.Count > 0)
            {
                LastSynced = string.Format(AppResources.SyncTime, Settings.LastUpdate.ToUniversalTime().ToString("yyyy-MM-dd hh:mm tt"));
            }
            else
            {
                if (Settings.User == "SALESUSER1" || Settings.User == "SALESUSER2")
                {
                    LastSynced = AppResources.ClientWalletMsgSync;
                }
                else
                {
                    LastSynced = AppResources.ClientsNotFoundSindNoResults;
                }
            }
        }

        public string LastSynced
        {
            get { return _lastSynced; }
            set { _lastSynced = value; OnPropertyChanged(); }
        }

        public string ItemId
        {
            set
            {
                itemId = value;
            }
        }

        /// <summary>
        /// Resets the five defaults to 0 and then goes back one page in Shell navigation.
        /// </summary>
        private async void SaveSettings()
        {


            Settings.DefaultWarehouse = 0;
            Settings.DefaultVendor = 0;
            Settings.DefaultRegion = 0;
            Settings.DefaultMarket = 0;
            Settings.DefaultTeamMember = 0;
            
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// Performs the same resets and back navigation as SaveSettings.
        /// </summary>
        private async void DefaultSettings()
        {
            Settings.DefaultWarehouse = 0;
            Settings.DefaultVendor = 0;
            Settings.DefaultRegion = 0;
            Settings.DefaultMarket = 0;
            Settings.DefaultTeamMember = 0;
            
            await Shell.Current.GoToAsync("..");
        }
    }
}
