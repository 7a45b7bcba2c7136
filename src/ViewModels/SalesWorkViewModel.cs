/*
 * Backs a sales screen that shows deals from a local SQLite table in three lists: prospects,
 * quotes and closed. No row can be in two lists, because the lists split on QuoteDate and
 * CloseDate. OnAppearing resets the busy flag and rebuilds each list from the database, ordered by
 * a sort key read from Preferences. The write-only search properties instead replace a list with a
 * filtered query. The navigation handlers share IsBusy, so only one navigation starts until the
 * screen appears again. The sync command pushes open deals and valid comments up, downloads fresh
 * data, then calls OnAppearing so the lists show what was downloaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CRM.Helpers;
using CRM.Models;
using CRM.Resx;
using CRM.Services;
using CRM.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    public class SalesWorkViewModel : BaseViewModel
    {
        /// <summary>
        /// Backs SelectedItem. Setting it also starts navigation, so a list bound to it opens the
        /// detail page as soon as a row is selected.
        /// </summary>
        private DBSaleWork _selectedItem;

        /// <summary>
        /// Each list pairs two fields. The bound collection is what the view shows, and it is
        /// replaced as a whole so SetProperty raises the change. The plain List holds the full
        /// query result in SeqId order, which the sort cases reorder.
        /// </summary>
        private ObservableCollection<DBSaleWork> _prospects;
        private List<DBSaleWork> _allProspects;
        private ObservableCollection<DBSaleWork> _quotes;
        private List<DBSaleWork> _allQuotes;
        private ObservableCollection<DBSaleWork> _closed;
        private List<DBSaleWork> _allClosed;

        #region Commands
        /// <summary>
        /// The setters are private, and the collections are swapped for new instances rather than
        /// edited in place. A view must therefore react to the property change, not only to
        /// collection change events.
        /// </summary>
        public ObservableCollection<DBSaleWork> Prospects { get => _prospects; private set => SetProperty(ref _prospects, value); }
        public ObservableCollection<DBSaleWork> Quotes { get => _quotes; private set => SetProperty(ref _quotes, value); }
        public ObservableCollection<DBSaleWork> Closed { get => _closed; private set => SetProperty(ref _closed, value); }
        public Command LoadItemsCommand { get; }
        public Command AddItemCommand { get; }
        public Command<DBSaleWork> ItemTapped { get; }
        public Command<DBSaleWork> CloseItemTapped { get; }
        public Command<DBSaleWork> DeleteCommand { get; }
        public Command SyncCommand { get; }
        public Command PromoCommand { get; }
        #endregion

        public SalesWorkViewModel()
        {
            PromoCommand = new Command(ExecutePromoCommand);
            AddItemCommand = new Command(OnAddItem);
            ItemTapped = new Command<DBSaleWork>(OnItemSelected);
            CloseItemTapped = new Command<DBSaleWork>(OnCloseItemSelected);
            SyncCommand = new Command(ExecuteSyncCommand);
            DeleteCommand = new Command<DBSaleWork>(ExecuteDeleteCommand);
        }
        
        /// <summary>
        /// Opens DetailPage with the fixed ItemId 1. Unlike the other navigations, it neither
        /// checks nor sets IsBusy.
        /// </summary>
        private async void ExecutePromoCommand() => await Shell.Current.GoToAsync($"{nameof(DetailPage)}?ItemId=1");

        /// <summary>
        /// Each of the three lists is rebuilt on every appearance, following the sort key saved in
        /// Preferences. Coming back to the screen ends the busy state of the navigation that left it.
        /// </summary>
        public void OnAppearing()
        {
            IsBusy = false;
            // Falls back to an empty string when no sync time has been saved yet.
            LastSynced = Preferences.Get(SettingsKey.LastSync, "");
            Title = Config.UserName;

            // The three refreshes do not depend on each other; each reads its own preference key
            // and runs its own query.
            ProspectsRefresh();
            QuotesRefresh();
            ClosedRefresh();
        }

        /// <summary>
        /// Holds the sync time that RefreshAll stores with DateTime.Now.ToString(), so its format
        /// follows the device culture at the moment of that sync.
        /// </summary>
        public string LastSynced { get => _lastSynced; set => SetProperty(ref _lastSynced, value); }

        public DBSaleWork SelectedItem
        {
            get => _selectedItem;
            set
            {
                // SetProperty runs first, so the binding sees the new value before navigation
                // starts. A null value, as when a selection is cleared, stops in OnItemSelected
                // without navigating.
                SetProperty(ref _selectedItem, value);
                OnItemSelected(value);
            }
        }

        /// <summary>
        /// IsBusy is set before navigating, which blocks a second tap from starting another
        /// navigation until the screen appears again.
        /// </summary>
        async void OnAddItem(object obj)
        { if (!IsBusy) { IsBusy = true; await Shell.Current.GoToAsync(nameof(RequestPage)); } }

        /// <summary>
        /// Opens DetailPage for the item's id, with the same IsBusy guard as the other taps. Unlike
        /// OnItemSelected it has no null check, so it needs a non-null item.
        /// </summary>
        async void ExecuteDeleteCommand (DBSaleWork item)    { if (!IsBusy) { IsBusy = true; await Shell.Current.GoToAsync($"{nameof(DetailPage)}?ItemId={item.id}"); } }

        /// <summary>
        /// Shared by the ItemTapped command and the SelectedItem setter. A null item returns before
        /// the busy check, so clearing the selection leaves IsBusy unchanged.
        /// </summary>
        async void OnItemSelected(DBSaleWork item)
        {
            if (item == null) return;
            if (!IsBusy) { IsBusy = true; await Shell.Current.GoToAsync($"{nameof(DetailPage)}?ItemId={item.id}"); }
        }

        /// <summary>
        /// Opens CloseItemPage rather than DetailPage for the item's id, with the same IsBusy guard
        /// and no null check.
        /// </summary>
        async void OnCloseItemSelected(DBSaleWork item)
        { if (!IsBusy) { IsBusy = true; await Shell.Current.GoToAsync($"{nameof(CloseItemPage)}?ItemId={item.id}"); } }

        #region search saleitem

        /// <summary>
        /// Write-only, so it is set from the view's search box. Each set replaces Prospects with a
        /// fresh query result in SeqId order, so the sort key chosen in Preferences does not apply
        /// to search results.
        /// </summary>
        public string SearchProspect
        {
            set
            {
                // The search text is lowercased before it is wrapped in "%…%" as a LIKE parameter;
                // a null or whitespace-only value runs the unfiltered query instead. An empty (null)
                // field counts as empty text, so the row is still found by its other fields.
                string search = value?.ToLower();

                // The fields are joined with no separator before LIKE, so a match can span two of
                // them. For example, Account1Name "Acme" and Contact1Name "Bob" give "AcmeBob",
                // which a search for "meb" finds, since SQLite's LIKE ignores case for ASCII
                // letters by default.
                if (String.IsNullOrWhiteSpace(search)) Prospects = new ObservableCollection<DBSaleWork>(DataBase.Instance.Connection.Query<DBSaleWork>("select * FROM [DBSaleWork] WHERE [DBSaleWork].[CloseDate] IS NULL AND [DBSaleWork].[QuoteDate] IS NULL AND [DBSaleWork].[ConquestStatusValue] < 5 ORDER BY [DBSaleWork].[SeqId]"));
                    else Prospects = new ObservableCollection<DBSaleWork>(DataBase.Instance.Connection.Query<DBSaleWork>("select * FROM [DBSaleWork] WHERE [DBSaleWork].[CloseDate] IS NULL AND [DBSaleWork].[QuoteDate] IS NULL AND [DBSaleWork].[ConquestStatusValue] < 5 AND (IFNULL([DBSaleWork].[Account1Name], '') || IFNULL([DBSaleWork].[Contact1Name], '')) \r\n\t\t|| IFNULL([DBSaleWork].[ConquestProductName], '') || IFNULL([DBSaleWork].[CreateBy], '') LIKE ? ORDER BY [DBSaleWork].[SeqId]", "%" + search + "%"));

                // Set after every search, including an empty one that restores the unfiltered
                // list.
                DataMode.HasSearched = true;
            }
        }

        /// <summary>
        /// Works like SearchProspect, but over quotes: rows with a QuoteDate, no CloseDate and a
        /// status value below 5.
        /// </summary>
        public string SearchQuote
        {
            set
            {
                string search = value?.ToLower();
                if (String.IsNullOrWhiteSpace(search)) Quotes = new ObservableCollection<DBSaleWork>(DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * FROM [DBSaleWork] WHERE [DBSaleWork].[QuoteDate] IS NOT NULL AND [DBSaleWork].[CloseDate] IS NULL AND [DBSaleWork].[ConquestStatusValue] < 5  ORDER BY [DBSaleWork].[SeqId]"));
                else Quotes = new ObservableCollection<DBSaleWork>(DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * FROM [DBSaleWork] WHERE [DBSaleWork].[QuoteDate] IS NOT NULL AND [DBSaleWork].[CloseDate] IS NULL AND [DBSaleWork].[ConquestStatusValue] < 5 AND (IFNULL([DBSaleWork].[Account1Name], '') || IFNULL([DBSaleWork].[Contact1Name], '')) \r\n\t\t|| IFNULL([DBSaleWork].[ConquestProductName], '') || IFNULL([DBSaleWork].[CreateBy], '') LIKE ? ORDER BY [DBSaleWork].[SeqId]", "%" + search + "%"));
                DataMode.HasSearched = true;
            }
        }

        /// <summary>
        /// The closed queries join DBCloseStatus on ConquestStatusValue. A closed row shows only
        /// when its status value has a match in that table, and it appears once for each matching
        /// DBCloseStatus row.
        /// </summary>
        public string SearchClose
        {
            set
            {
                string search = value?.ToLower();
                if (String.IsNullOrWhiteSpace(search)) Closed = new ObservableCollection<DBSaleWork>(DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * FROM [DBSaleWork],[DBCloseStatus] WHERE [DBSaleWork].[CloseDate] IS NOT NULL AND [DBCloseStatus].[ConquestStatusValue] = [DBSaleWork].[ConquestStatusValue] ORDER BY [DBSaleWork].[SeqId]"));
                else Closed = new ObservableCollection<DBSaleWork>(DataBase.Instance.Connection.Query<DBSaleWork>("select * from [DBSaleWork], [DBCloseStatus] where [DBSaleWork].[CloseDate] is not null and [DBCloseStatus].[ConquestStatusValue] = [DBSaleWork].[ConquestStatusValue] and (IFNULL([DBSaleWork].[Account1Name], '') || IFNULL([DBSaleWork].[Contact1Name], '')) \r\n\t\t|| IFNULL([DBSaleWork].[ConquestProductName], '') || IFNULL([DBSaleWork].[CreateBy], '') LIKE ? ORDER BY [DBSaleWork].[SeqId]", "%" + search + "%"));
                DataMode.HasSearched = true;
            }
        }
        #endregion

        /// <summary>
        /// The sort fields keep the key each refresh used, with "Ascending" standing in for an
        /// empty or unknown preference.
        /// </summary>
        string _searchProspect, _searchQuote, _searchClose, _lastSynced;

        /// <summary>
        /// Loads every open prospect (no CloseDate, no QuoteDate, status value below 5), then
        /// orders the rows by the key saved under the SearchProspect preference.
        /// </summary>
        async void ProspectsRefresh()
        {
            var db = DataBase.Instance;
            _allProspects = db.Connection.Query<DBSaleWork>("select * FROM [DBSaleWork] WHERE [DBSaleWork].[CloseDate] IS NULL AND [DBSaleWork].[QuoteDate] IS NULL AND [DBSaleWork].[ConquestStatusValue] < 5 ORDER BY [DBSaleWork].[SeqId]");

            // Returns an empty string when the key was never saved, which falls through to the
            // default case.
            _searchProspect = Preferences.Get("SearchProspect", String.Empty);
            switch (_searchProspect)
            {
                case "Descending":
                    // Descending reverses the SeqId order that the query returned.
                    Prospects = new ObservableCollection<DBSaleWork>(_allProspects.OrderByDescending(s => s.SeqId)); break;
                case "SortByState":
                    {
                        // Sorting by state does not use _allProspects; it runs four queries, one
                        // per state group, and joins them in group order. Within a group, rows
                        // stay in SeqId order. A prospect whose StateName is in none of the four
                        // groups is left out of the list.
                        var state1 = db.Connection.Query<DBSaleWork>("SELECT * from [DBSaleWork] where [DBSaleWork].[CloseDate] is null and [DBSaleWork].[QuoteDate] is null and [DBSaleWork].[ConquestStatusValue] < 5 AND [DBSaleWork].[StateName] in ('Conformité d''une soumission','Correction d''une soumission','Intégration','Actif en paye','Démarrage','En attente d''acceptation','Production') ORDER BY [DBSaleWork].[SeqId]");
                        var state2 = db.Connection.Query<DBSaleWork>("SELECT * from [DBSaleWork] where [DBSaleWork].[CloseDate] is null and [DBSaleWork].[QuoteDate] is null and [DBSaleWork].[ConquestStatusValue] < 5 AND [DBSaleWork].[StateName] = 'En cours de résiliation' ORDER BY [DBSaleWork].[SeqId]");
                        var state3 = db.Connection.Query<DBSaleWork>("SELECT * from [DBSaleWork] where [DBSaleWork].[CloseDate] is null and [DBSaleWork].[QuoteDate] is null and [DBSaleWork].[ConquestStatusValue] < 5 AND [DBSaleWork].[StateName] = 'Logiciel retourné' ORDER BY [DBSaleWork].[SeqId]");
                        var state4 = db.Connection.Query<DBSaleWork>("SELECT * from [DBSaleWork] where [DBSaleWork].[CloseDate] is null and [DBSaleWork].[QuoteDate] is null and [DBSaleWork].[ConquestStatusValue] < 5 AND [DBSaleWork].[StateName] = 'En attente de document' ORDER BY [DBSaleWork].[SeqId]");
                        Prospects = new ObservableCollection<DBSaleWork>(state1.Concat(state2).Concat(state3).Concat(state4));
                    }
                    break;
                case "SortByDate":
                    // Newest LastUpdateDate comes first; every other key below sorts ascending.
                    Prospects = new ObservableCollection<DBSaleWork>(_allProspects.OrderByDescending(s => s.LastUpdateDate)); break;
                case "SortByAccount":
                    // OrderBy is stable, so rows with equal keys keep the SeqId order of
                    // _allProspects. For example, two rows with the same Account1Name and SeqId 7
                    // and 3 list 3 first.
                    Prospects = new ObservableCollection<DBSaleWork>(_allProspects.OrderBy(s => s.Account1Name)); break;
                case "SortByContact":
                    // Sorts by Contact1ReportsAccount1Name, which is a different field from the
                    // Contact1Name that the search matches against.
                    Prospects = new ObservableCollection<DBSaleWork>(_allProspects.OrderBy(s => s.Contact1ReportsAccount1Name)); break;
                case "SortByCreatedBy":
                    Prospects = new ObservableCollection<DBSaleWork>(_allProspects.OrderBy(s => s.CreateBy)); break;
                case "SortByProduct":
                    Prospects = new ObservableCollection<DBSaleWork>(_allProspects.OrderBy(s => s.ConquestProductName)); break;
                case "SortByProdDate":
                    Prospects = new ObservableCollection<DBSaleWork>(_allProspects.OrderBy(s => s.SaleWorkEndingDate)); break;
                case "SortByRegion":
                    Prospects = new ObservableCollection<DBSaleWork>(_allProspects.OrderBy(s => s.RegionName)); break;
                case "SortBySales":
                    Prospects = new ObservableCollection<DBSaleWork>(_allProspects.OrderBy(s => s.SalesSummary)); break;
                // An empty or unrecognised key leaves the query's own SeqId order.
                default: _searchProspect = "Ascending"; Prospects = new ObservableCollection<DBSaleWork>(_allProspects); break;
            }
        }

        /// <summary>
        /// Follows the same pattern as ProspectsRefresh, for quotes: rows with a QuoteDate, no
        /// CloseDate and a status value below 5, ordered by the SearchQuote preference.
        /// </summary>
        void QuotesRefresh()
        {
            _allQuotes = DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * FROM [DBSaleWork] WHERE [DBSaleWork].[QuoteDate] IS NOT NULL AND [DBSaleWork].[CloseDate] IS NULL AND [DBSaleWork].[ConquestStatusValue] < 5  ORDER BY [DBSaleWork].[SeqId]");
            _searchQuote = Preferences.Get("SearchQuote", String.Empty);
            switch (_searchQuote)
            {
                case "Descending":
                    Quotes = new ObservableCollection<DBSaleWork>(_allQuotes.OrderByDescending(sw => sw.SeqId)); break;
                case "SortByState":
                    {
                        // Uses the same four state groups as the prospects list. Quotes whose
                        // StateName falls outside them are not listed in this mode.
                        var state1 = DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * from [DBSaleWork] where [DBSaleWork].[QuoteDate] is not null and [DBSaleWork].[CloseDate] is null and [DBSaleWork].[ConquestStatusValue] < 5 AND [DBSaleWork].[StateName] in ('Conformité d''une soumission','Correction d''une soumission','Intégration','Actif en paye','Démarrage','En attente d''acceptation','Production') ORDER BY [DBSaleWork].[SeqId]");
                        var state2 = DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * from [DBSaleWork] where [DBSaleWork].[QuoteDate] is not null and [DBSaleWork].[CloseDate] is null and [DBSaleWork].[ConquestStatusValue] < 5 AND [DBSaleWork].[StateName] = 'En cours de résiliation' ORDER BY [DBSaleWork].[SeqId]");
                        var state3 = DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * from [DBSaleWork] where [DBSaleWork].[QuoteDate] is not null and [DBSaleWork].[CloseDate] is null and [DBSaleWork].[ConquestStatusValue] < 5 AND [DBSaleWork].[StateName] = 'Logiciel retourné' ORDER BY [DBSaleWork].[SeqId]");
                        var state4 = DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * from [DBSaleWork] where [DBSaleWork].[QuoteDate] is not null and [DBSaleWork].[CloseDate] is null and [DBSaleWork].[ConquestStatusValue] < 5 AND [DBSaleWork].[StateName] = 'En attente de document' ORDER BY [DBSaleWork].[SeqId]");
                        Quotes = new ObservableCollection<DBSaleWork>(state1.Concat(state2).Concat(state3).Concat(state4));
                    }
                    break;
                case "SortByDate":
                    // Newest LastUpdateDate first, as for prospects.
                    Quotes = new ObservableCollection<DBSaleWork>(_allQuotes.OrderByDescending(sw => sw.LastUpdateDate)); break;
                case "SortByAccount":
                    Quotes = new ObservableCollection<DBSaleWork>(_allQuotes.OrderBy(sw => sw.Account1Name)); break;
                case "SortByContact":
                    Quotes = new ObservableCollection<DBSaleWork>(_allQuotes.OrderBy(sw => sw.Contact1ReportsAccount1Name)); break;
                case "SortByCreatedBy":
                    Quotes = new ObservableCollection<DBSaleWork>(_allQuotes.OrderBy(sw => sw.CreateBy)); break;
                case "SortByProduct":
                    Quotes = new ObservableCollection<DBSaleWork>(_allQuotes.OrderBy(sw => sw.ConquestProductName)); break;
                case "SortByProdDate":
                    Quotes = new ObservableCollection<DBSaleWork>(_allQuotes.OrderBy(sw => sw.SaleWorkEndingDate)); break;
                case "SortByRegion":
                    Quotes = new ObservableCollection<DBSaleWork>(_allQuotes.OrderBy(sw => sw.RegionName)); break;
                case "SortBySales":
                    Quotes = new ObservableCollection<DBSaleWork>(_allQuotes.OrderBy(sw => sw.SalesSummary)); break;
                default: _searchQuote = "Ascending"; Quotes = new ObservableCollection<DBSaleWork>(_allQuotes); break;
            }
        }

        /// <summary>
        /// Loads closed rows, meaning any row with a CloseDate, joined to DBCloseStatus. Unlike the
        /// other two lists, there is no status-below-5 limit, but a matching status row is
        /// required.
        /// </summary>
        void ClosedRefresh()
        {
            _allClosed = DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * FROM [DBSaleWork],[DBCloseStatus] WHERE [DBSaleWork].[CloseDate] IS NOT NULL AND [DBCloseStatus].[ConquestStatusValue] = [DBSaleWork].[ConquestStatusValue] ORDER BY [DBSaleWork].[SeqId]");
            _searchClose = Preferences.Get("SearchClose", String.Empty);
            switch (_searchClose)
            {
                case "Descending":
                    Closed = new ObservableCollection<DBSaleWork>(_allClosed.OrderByDescending(scs => scs.SeqId)); break;
                case "SortByState":
                    {
                        // The first query takes all four closed states, which the next four take
                        // one by one, so only those four groups are listed: each row shows once.
                        var state1 = DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * FROM [DBSaleWork], [DBCloseStatus] WHERE [DBSaleWork].[CloseDate] is not null AND [DBCloseStatus].[ConquestStatusValue] = [DBSaleWork].[ConquestStatusValue] AND [DBSaleWork].[StateName] in ('Gagné','Perdu','Abandonné','Acceptation en coupure') ORDER BY [DBSaleWork].[SeqId]");
                        var state2 = DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * FROM [DBSaleWork], [DBCloseStatus] WHERE [DBSaleWork].[CloseDate] is not null AND [DBCloseStatus].[ConquestStatusValue] = [DBSaleWork].[ConquestStatusValue] AND [DBSaleWork].[StateName] = 'Gagné' ORDER BY [DBSaleWork].[SeqId]");
                        var state3 = DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * FROM [DBSaleWork], [DBCloseStatus] WHERE [DBSaleWork].[CloseDate] is not null AND [DBCloseStatus].[ConquestStatusValue] = [DBSaleWork].[ConquestStatusValue] AND [DBSaleWork].[StateName] = 'Perdu' ORDER BY [DBSaleWork].[SeqId]");
                        var state4 = DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * FROM [DBSaleWork], [DBCloseStatus] WHERE [DBSaleWork].[CloseDate] is not null AND [DBCloseStatus].[ConquestStatusValue] = [DBSaleWork].[ConquestStatusValue] AND [DBSaleWork].[StateName] = 'Abandonné' ORDER BY [DBSaleWork].[SeqId]");
                        var state5 = DataBase.Instance.Connection.Query<DBSaleWork>("SELECT * FROM [DBSaleWork], [DBCloseStatus] WHERE [DBSaleWork].[CloseDate] is not null AND [DBCloseStatus].[ConquestStatusValue] = [DBSaleWork].[ConquestStatusValue] AND [DBSaleWork].[StateName] = 'Acceptation en coupure' ORDER BY [DBSaleWork].[SeqId]");
                        Closed = new ObservableCollection<DBSaleWork>(state2.Concat(state3).Concat(state4).Concat(state5));
                    }
                    break;
                case "SortByDate":
                    // Here SortByDate orders by CloseDate, newest first, instead of
                    // LastUpdateDate.
                    Closed = new ObservableCollection<DBSaleWork>(_allClosed.OrderByDescending(scs => scs.CloseDate)); break;
                case "SortByAccount":
                    Closed = new ObservableCollection<DBSaleWork>(_allClosed.OrderBy(scs => scs.Account1Name)); break;
                case "SortByContact":
                    Closed = new ObservableCollection<DBSaleWork>(_allClosed.OrderBy(scs => scs.Contact1ReportsAccount1Name)); break;
                case "SortByCreatedBy":
                    Closed = new ObservableCollection<DBSaleWork>(_allClosed.OrderBy(scs => scs.CreateBy)); break;
                case "SortByProduct":
                    Closed = new ObservableCollection<DBSaleWork>(_allClosed.OrderBy(scs => scs.ConquestProductName)); break;
                case "SortByProdDate":
                    Closed = new ObservableCollection<DBSaleWork>(_allClosed.OrderBy(scs => scs.SaleWorkEndingDate)); break;
                case "SortByRegion":
                    Closed = new ObservableCollection<DBSaleWork>(_allClosed.OrderBy(scs => scs.RegionName)); break;
                case "SortBySales":
                    Closed = new ObservableCollection<DBSaleWork>(_allClosed.OrderBy(scs => scs.SalesSummary)); break;
                // An empty or unknown key keeps the SeqId order from the joined query.
                default: _searchClose = "Ascending"; Closed = new ObservableCollection<DBSaleWork>(_allClosed); break;
            }
        }

        /// <summary>
        /// Runs the full sync, then OnAppearing, which clears IsBusy and reloads the three lists
        /// from the rows the downloads wrote. OnAppearing runs whether the sync was reported as a
        /// success or a failure, as long as RefreshAll returns without throwing.
        /// </summary>
        async void ExecuteSyncCommand() { await RefreshAll(); OnAppearing(); }

        /// <summary>
        /// Uploads local changes and returns the largest status code seen. If there were no open
        /// deals to send and no comment came back short, the result can stay at 0.
        /// </summary>
        private async Task<int> syncLogic()
        {
            int status = 0;
            var db = DataBase.Instance;

            // Only deals without a CloseDate are pushed to the web service. Status keeps the worst
            // result (500 over 200), so one failed UpdateSaleWork fails the sync.
            var dbSaleWork = db.Connection.Query<DBSaleWork>("SELECT * FROM [DBSaleWork] WHERE [DBSaleWork].[CloseDate] IS NULL");
            foreach (var item in dbSaleWork) //update each saleitem from the one in local database.
                status = Math.Max(status, await WebServiceHelper.UpdateSaleWork(item.ToLocalSaleWork()));

            // Only comments with IsValid set are sent. The same list is searched later to stamp
            // the comments the service returns.
            var local = db.Connection.Table<DBComment>().Where(dbc => dbc.IsValid).ToList(); //find all local comments which are changed.
            var web = local.Select(dbc => dbc.ToWsComment()).ToList(); //convert the same comments to webservice one

            // The call is made even when there are no comments to send, with an empty list.
            var result = await WebServiceHelper.UpdateComments(web);
            // Only the comments the service took come back; any other one fails the sync.
            if (result.Count() < web.Count) status = 500;
            foreach (var item in result)
            {
                // Each returned comment is matched to the local row whose Guid equals the result's
                // SaleWorkGuid; First needs such a row to exist.
                var comment = local.First(lc => lc.Guid == item.SaleWorkGuid);
                // The returned LastUpdateBy and LastUpdateDate are set through Sync(), and the
                // local row is then written back with db.Update.
                comment.Sync().UpdateBy = item.LastUpdateBy;
                comment.Sync().UpdateDate = item.LastUpdateDate;
                db.Update(comment);
            }

            return status;
        }

        async Task RefreshAll()
        {
            // The local push runs before any download, so local edits reach the web service before
            // the fresh server copies are fetched. Each call keeps the worst status so far (500
            // over 200), so any failed upload or download fails the sync.
            var status = await syncLogic();
            // Downloads run one after another, each awaited before the next starts. For example,
            // an upload result of 0 followed by seven 200s gives 200, while a single 500 anywhere
            // gives 500 and the sync is reported as failed.
            status = Math.Max(status, await WebServiceHelper.GetSaleWork());
            status = Math.Max(status, await WebServiceHelper.GetComments());
            status = Math.Max(status, await WebServiceHelper.GetContactGridViews());
            status = Math.Max(status, await WebServiceHelper.GetContactPhoneNumbers());
            status = Math.Max(status, await WebServiceHelper.GetContacts());
            status = Math.Max(status, await WebServiceHelper.GetContactAddresses());
            status = Math.Max(status, await WebServiceHelper.GetAccounts());

            // The last sync time is saved and the sales work is unlocked only when every call
            // answered 200; in every other case only the failure snack is shown.
            if (status == 200)
            {
                // The time is stored as text in the current culture's date format, and that text
                // is what LastSynced displays.
                Preferences.Set(SettingsKey.LastSync,DateTime.Now.ToString());
                // LastSynced is read back from Preferences rather than set from the value just
                // written.
                LastSynced = Preferences.Get("LastSync", "");

                // The unlock call runs only after a fully successful sync. Its result is not
                // checked before the success snack is shown.
                await WebServiceHelper.UnlockSalesWorkWSCall();
                App.SnackBar.MakeSnack(Msg.SyncSuccessful, AppResources.Success);
            }
            else App.SnackBar.MakeSnack(Msg.SyncFailed, AppResources.Error);
        }
    }
}
