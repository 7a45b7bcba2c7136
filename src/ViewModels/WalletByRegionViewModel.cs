/*
 * Drives a wallet report screen with REGION and MARKET tabs: it loads wallet rows for the current
 * region and market, turns them into a four-series stacked bar chart, and fills header titles and
 * a last-update line. Setting ItemId starts LoadDataByRol, which runs on a background task under
 * IsBusy and a loading dialog, fetches rows into DataRegion, calls CreateChartRegion and builds
 * the header texts. Tab changes and RefreshCommand rerun that load. The fields selectedTab,
 * regionId and marketId are shared by loading, charting, the filter popup and navigation, while
 * MessagingCenter handlers feed in filter and selection results.
 */
using Acr.UserDialogs;
using CRM.Controls;
using CRM.Logic;
using CRM.Models;
using Microcharts;
using Microcharts.Forms;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Entry = Microcharts.Entry;

namespace CRM.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public partial class WalletByRegionViewModel : BaseViewModel
    {
        private string itemId;
        /// <summary>
        /// Tab captions; CreateChartRegion uses the position of selectedTab in this list to pick
        /// its grouping, with REGION at index 0 and MARKET at index 1.
        /// </summary>
        private List<string> _tabs;
        /// <summary>
        /// Chart the view binds to; each CreateChartRegion run replaces it with a new instance
        /// instead of updating it.
        /// </summary>
        private MultiBarStackChart _multiBarChartRegion;
        private MultiBarStackChart _multiBarChartRegionAxis;

        public Command RefreshCommand { get; }
        public Command FilterCommand { get; }
        public Command<DBWallet> ItemTapped { get; }
        private bool _regionVisible;
        private bool _marketVisible;
        private string _lastSync;
        private string _subTitleRegion;
        private string _subTitleMarket;
        private string _titleTotalWalletRegion;
        private string _titleTotalWalletMarket;
        private string _regionName;
        private string _marketName;
        /// <summary>
        /// The MessagingCenter handlers merge incoming items into these lists by Id, while
        /// LoadRegions and LoadMarkets replace them wholesale.
        /// </summary>
        private List<DBRegion> _regions;
        private List<DBMarket> _markets;
        /// <summary>
        /// Wallet rows for the current tab. CreateChartRegion removes rows from this same list in
        /// place, so after a chart build the bound list no longer holds them.
        /// </summary>
        private List<DBWallet> _dataRegion;
        private List<DBWallet> _dataMarket;
        private int _dynamicHeight;
        /// <summary>
        /// Refreshed from the client on each load; the value "Agent" skips the chart and changes
        /// which header texts are shown.
        /// </summary>
        private string userRole;
        /// <summary>
        /// Tab driving the load, the chart grouping, the filter popup and the detail navigation; it
        /// must be set before LoadDataByRol runs for that load to use it.
        /// </summary>
        private string selectedTab;

        SKColor GreenColor = SKColor.Parse("#64B333");
        SKColor YellowColor = SKColor.Parse("#ffed00");
        SKColor OrangeColor = SKColor.Parse("#FA7F50");
        SKColor RedColor = SKColor.Parse("#FF0000");

        /// <summary>
        /// Wires the commands and three MessagingCenter handlers, then selects the REGION tab. No
        /// data is loaded here; loading waits for ItemId.
        /// </summary>
        public WalletByRegionViewModel(ChartView chartRegionView)
        {
            RefreshCommand = new Command(ExecuteRefreshCommand);
            FilterCommand = new Command(FilterPopupShow);
            // Dropping this instance's handler for the key before subscribing leaves it at most
            // one handler per message.
            MessagingCenter.Instance.Unsubscribe<FilterPopupViewModel, object>(this, "ItemSelected");
            MessagingCenter.Subscribe<FilterPopupViewModel, object>(this, "ItemSelected", (obj, item) =>
            {
                // Copies the RegionId and MarketId entries of the popup's filter into the shared
                // ids and leaves either one unchanged when its key is absent. LoadDataByRol
                // reassigns both from the client when it starts, so these values reach
                // OnItemSelected only until the next load.
                var popup = obj as FilterPopupViewModel;
                if (popup != null && popup.ConfigFilter != null)
                {
                    if (popup.ConfigFilter.ContainsKey(nameof(DBWallet.RegionId)))
                        regionId = popup.ConfigFilter[nameof(DBWallet.RegionId)];
                    if (popup.ConfigFilter.ContainsKey(nameof(DBWallet.MarketId)))
                        marketId = popup.ConfigFilter[nameof(DBWallet.MarketId)];
                }
            });
            // REGION is both the starting tab and the first Tabs entry, which makes index 0 in
            // CreateChartRegion the region grouping.
            selectedTab = "REGION";
            Tabs = new List<string> { selectedTab, "MARKET" };
            MessagingCenter.Instance.Unsubscribe<SelectMarketsViewModel>(this, "MarketsUpdated");
            MessagingCenter.Subscribe<SelectMarketsViewModel>(this, "MarketsUpdated", (obj) =>
            {
                var marketSelection = obj as SelectMarketsViewModel;
                if (marketSelection != null && marketSelection.Markets != null)
                {

                    if (marketSelection.Markets != null)
                    {
                        // Creates the list through the Markets setter when none exists, then
                        // appends each incoming market whose Id is not yet present. For example,
                        // held Ids 1,2 and incoming 2,3 give 1,2,3. Items are appended to the held
                        // list in place, so the setter does not run for them.
                        if (_markets == null)
                            Markets = new List<DBMarket>();
                            foreach (var item in marketSelection.Markets)
                            {
                                if (_markets.Where(x => x.Id == item.Id).FirstOrDefault() == null)
                                    _markets.Add(item);

                            }
                    }
                }
            });
            MessagingCenter.Instance.Unsubscribe<SelectRegionsViewModel>(this, "RegionsUpdated");
            MessagingCenter.Subscribe<SelectRegionsViewModel>(this, "RegionsUpdated", (obj) =>
            {
                var regionSelection = obj as SelectRegionsViewModel;
                if (regionSelection != null && regionSelection.Regions != null)
                {
                    if (regionSelection.Regions != null)
                    {
                        // Same merge by Id as for markets, applied to the region list.
                        if (_regions == null)
                            Regions = new List<DBRegion>();
                        foreach (var item in regionSelection.Regions)
                        {
                            if (_regions.Where(x => x.Id == item.Id).FirstOrDefault() == null)
                                _regions.Add(item);

                        }
                    }
                }
            });
            ItemTapped = new Command<DBWallet>(OnItemSelected);
        }

        void SetDynamicHeight()
        {
            int rowHeight = 135;
            DynamicHeight = rowHeight * _dataRegion.Count;

            Title = "Segurimi i Portofolit";         
        }

        /// <summary>
        /// Write-only target of the Shell query; every assignment starts a full load with both
        /// refresh flags off.
        /// </summary>
        public string ItemId
        {
            set
            {
                itemId = value;
                LoadDataByRol();
            }
        }        

        async void OnItemSelected(DBWallet item)
        {
            if (item == null)
                return;

            // Passes the tapped row's ItemId together with the current tab and the shared ids.
            // These keys match the query properties of WalletDetailReportViewModel, which parses
            // RegionId and MarketId with int.Parse and filters rows whose TipiPortofolit equals
            // the tab.
            try
            {
                await App.Navigator.PushAsync(typeof(Views.WalletDetailReport), new Controls.AdvancedEntry.NavigationModel.NavigationParameters()
                {
                { "ItemId", item.ItemId },
                { "CurrentTab", selectedTab },
                { "RegionId", regionId },
                { "MarketId", marketId }
                });
            }
            catch (Exception ex)
            {
                // Failures are shown in an alert here because an async void method has no caller
                // to receive them.
                await App.Current.MainPage.DisplayAlert(Core.Logic.Labels.AlertaLabel, ExceptionManager.GetDescription(ex), Core.Logic.Labels.Ok);
            }
        }

        /// <summary>
        /// Runs a tab-style reload, with both flags true, on the thread pool. Because LoadDataByRol
        /// is async void, Wait returns once that method reaches its first await, not when loading
        /// finishes; IsBusy and the loading dialog cover the rest.
        /// </summary>
        void ExecuteRefreshCommand()
        {
            Task.Run(() =>
            {
                LoadDataByRol(true, true);

            }).Wait();
        }

        /// <summary>
        /// Builds MultiBarChartRegion from _dataRegion. It groups rows by region on the REGION tab
        /// or by market otherwise, sums four amounts per group, pads and sorts the groups so every
        /// series lists the same names in the same order, then adds one series per amount.
        /// </summary>
        void CreateChartRegion()
        {
            // Agents get no new chart, and MultiBarChartRegion keeps whatever it held before.
            if (userRole == "Agent")
                return;

            // Rows whose TipiPortofolit is "0" are removed from the shared list itself, not from a
            // copy, before grouping.
            _dataRegion.RemoveAll(x => x.TipiPortofolit == "0");

            var applicationSettings = CRM.Logic.Client.AppSettings;

            List<Microcharts.Entry> entries = new List<Microcharts.Entry>();

            List<DBWallet> resultDelq = new List<DBWallet>();
            List<DBWallet> resultFWL = new List<DBWallet>();
            List<DBWallet> resultSLWO = new List<DBWallet>();
            // Index 0 (REGION) groups by RegionName. Index 1 (MARKET), or -1 for a tab missing
            // from Tabs, groups by MarketName but stores the key in RegionName, so later steps
            // read a single field in both cases. For example, Regulli rows North 10, North 5 and
            // South 7 give North 15 and South 7.
            switch (_tabs.IndexOf(selectedTab))
            {
                case 0:
                    resultDelq = _dataRegion.GroupBy(n => new { n.RegionName }).Select(c => new DBWallet() { RegionName = c.Key.RegionName, Regulli = c.Sum(s => s.Regulli), Monitorim = c.Sum(s => s.Monitorim), FWL = c.Sum(s => s.FWL), SLWO = c.Sum(s => s.SLWO) }).ToList();
                    resultFWL = _dataRegion.GroupBy(n => new { n.RegionName }).Select(c => new DBWallet() { RegionName = c.Key.RegionName, Regulli = c.Sum(s => s.Regulli), Monitorim = c.Sum(s => s.Monitorim), FWL = c.Sum(s => s.FWL), SLWO = c.Sum(s => s.SLWO) }).ToList();
                    // All three lists come from the same grouping and sums. Only this one is
                    // sorted here, and all three are sorted again after padding.
                    resultSLWO = _dataRegion.GroupBy(n => new { n.RegionName }).Select(c => new DBWallet() { RegionName = c.Key.RegionName, Regulli = c.Sum(s => s.Regulli), Monitorim = c.Sum(s => s.Monitorim), FWL = c.Sum(s => s.FWL), SLWO = c.Sum(s => s.SLWO) }).OrderBy(x => x.RegionName).ToList();
                    break;
                default:
                    resultDelq = _dataRegion.GroupBy(n => n.MarketName).Select(c => new DBWallet() { RegionName = c.Key, Regulli = c.Sum(s => s.Regulli), Monitorim = c.Sum(s => s.Monitorim), FWL = c.Sum(s => s.FWL), SLWO = c.Sum(s => s.SLWO) }).ToList();
                    resultFWL = _dataRegion.GroupBy(n => n.MarketName).Select(c => new DBWallet() { RegionName = c.Key, Regulli = c.Sum(s => s.Regulli), Monitorim = c.Sum(s => s.Monitorim), FWL = c.Sum(s => s.FWL), SLWO = c.Sum(s => s.SLWO) }).ToList();
                    resultSLWO = _dataRegion.GroupBy(n => n.MarketName).Select(c => new DBWallet() { RegionName = c.Key, Regulli = c.Sum(s => s.Regulli), Monitorim = c.Sum(s => s.Monitorim), FWL = c.Sum(s => s.FWL), SLWO = c.Sum(s => s.SLWO) }).OrderBy(x => x.RegionName).ToList();
                    break;
            }

            // Create a collection of unique region names
            var uniqueRegionNames = new List<string>();
            uniqueRegionNames.AddRange(resultDelq.Where(c => !uniqueRegionNames.Any(t => t == c.RegionName)).Select(c => c.RegionName));
            uniqueRegionNames.AddRange(resultFWL.Where(c => !uniqueRegionNames.Any(t => t == c.RegionName)).Select(c => c.RegionName));
            uniqueRegionNames.AddRange(resultSLWO.Where(c => !uniqueRegionNames.Any(t => t == c.RegionName)).Select(c => c.RegionName));
            // Distinct leaves each group name once across the three lists.
            uniqueRegionNames = uniqueRegionNames.Distinct().ToList();

            // Add empty entries for regions that don't have values
            foreach (var wallet in resultDelq.ToList())
            {
                foreach (var regionName in uniqueRegionNames.Where(c => !resultDelq.Any(x => x.RegionName == c)).ToList())
                {
                    resultDelq.Add(new DBWallet()
                    {
                        RegionName = regionName,
                        Regulli = 0,
                        Monitorim = 0,
                        FWL = 0,
                        SLWO = 0,
                    });
                }
            }

            // Same padding for the FWL list.
            foreach (var wallet in resultFWL.ToList())
            {
                foreach (var regionName in uniqueRegionNames.Where(c => !resultFWL.Any(x => x.RegionName == c)).ToList())
                {
                    resultFWL.Add(new DBWallet()
                    {
                        RegionName = regionName,
                        Regulli = 0,
                        Monitorim = 0,
                        FWL = 0,
                        SLWO = 0,
                    });
                }
            }

            // Same padding for the SLWO list.
            foreach (var wallet in resultSLWO.ToList())
            {
                foreach (var regionName in uniqueRegionNames.Where(c => !resultSLWO.Any(x => x.RegionName == c)).ToList())
                {
                    resultSLWO.Add(new DBWallet()
                    {
                        RegionName = regionName,
                        Regulli = 0,
                        Monitorim = 0,
                        FWL = 0,
                        SLWO = 0,
                    });
                }
            }

            // Set ordering
            resultDelq = resultDelq.OrderBy(c => c.RegionName).ToList();
            resultFWL = resultFWL.OrderBy(c => c.RegionName).ToList();
            resultSLWO = resultSLWO.OrderBy(c => c.RegionName).ToList();

            // Maps each series caption to its entries. The four label keys must differ, since
            // Dictionary.Add throws on a repeated key. Every series follows the sorted name order,
            // so position i holds the same region or market in each series.
            var groups = new Dictionary<string, List<Entry>>();

            entries.Clear();

            entries = new List<Microcharts.Entry>();
            // Regulli and Monitorim both read resultDelq. Each value is cast to float for the
            // chart, while ValueLabel holds the currency from the app settings followed by the
            // formatted amount.
            for (int i = 0; i < resultDelq.Count; i++)
            {
                entries.Add(new Entry()
                {
                    TextSize = 1,
                    Value = (float)resultDelq[i].Regulli,
                    ValueLabel = applicationSettings.Currency + Core.Logic.Converter.DecimalToStringFormat(resultDelq[i].Regulli),
                    Color = SKColors.White,
                    Label = resultDelq[i].RegionName,
                });
            }
            groups.Add(Core.Logic.Labels.RegulliLabel, entries);

            entries = new List<Microcharts.Entry>();
            for (int i = 0; i < resultDelq.Count; i++)
            {
                entries.Add(new Entry()
                {
                    TextSize = 1,
                    Value = (float)resultDelq[i].Monitorim,
                    ValueLabel = applicationSettings.Currency + Core.Logic.Converter.DecimalToStringFormat(resultDelq[i].Monitorim),
                    Color = SKColors.White,
                    Label = resultDelq[i].RegionName,
                });
            }
            groups.Add(Core.Logic.Labels.Monitorim, entries);

            entries = new List<Microcharts.Entry>();
            // The FWL series reads resultFWL, which holds the same names and sums as resultDelq
            // after padding and sorting.
            for (int i = 0; i < resultFWL.Count; i++)
            {
                entries.Add(new Entry()
                {
                    TextSize = 1,
                    Value = (float)resultFWL[i].FWL,
                    ValueLabel = applicationSettings.Currency + Core.Logic.Converter.DecimalToStringFormat(resultFWL[i].FWL),
                    Color = SKColors.White,
                    Label = resultFWL[i].RegionName,
                });
            }
            groups.Add(Core.Logic.Labels.FWLMoreBucket, entries);
           
            entries = new List<Microcharts.Entry>();
            for (int i = 0; i < resultSLWO.Count; i++)
            {
                entries.Add(new Entry()
                {
                    TextSize = 1,
                    Value = (float)resultSLWO[i].SLWO,
                    ValueLabel = applicationSettings.Currency + Core.Logic.Converter.DecimalToStringFormat(resultSLWO[i].SLWO),
                    Color = SKColors.White,
                    Label = resultSLWO[i].RegionName,
                });
            }
            groups.Add(Core.Logic.Labels.LongTermWriteOff, entries);

            // Because this is a new chart instance, the property setter always raises its change
            // notification.
            MultiBarChartRegion = new MultiBarStackChart() { Entries = groups, InnerPadding = 10, Margin = 10, LabelTextSize = 35, BarAreaAlpha = 90};
        }

        /// <summary>
        /// The refresh flag selects the refresh handling in the data callback. When refreshByTab is
        /// also set, the second data request is skipped. ExecuteRefreshCommand and
        /// Segment_ItemChanged pass true for both flags, and ItemId passes neither.
        /// </summary>
        async void LoadDataByRol(bool refresh = false, bool refreshByTab = false)
        {
            // A call made while another load is running is dropped, not queued.
            if (IsBusy)
                return;

            IsBusy = true;
            UserDialogs.Instance.ShowLoading(Core.Logic.Labels.LoadingLabel);

            // The work runs on the thread pool, and navigation and alerts are sent back through
            // Dispatcher. Exceptions are caught inside, so the lines after this await always run
            // and clear the busy state.
            await System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    RegionName = Core.Logic.Client.GetCurrentRegion();
                    MarketName = Core.Logic.Client.GetCurrentMarket();

                    userRole = Core.Logic.Client.GetCurrentUserRole();

                    // On the REGION tab the region id is taken as is and a market id of -1 becomes
                    // 0; for example, region 4 and market -1 give "4" and "0". Other tabs do the
                    // reverse: a region id of -1 becomes 0 and the market id is kept. Any ids
                    // stored by the ItemSelected handler are overwritten here.
                    switch (selectedTab)
                    {
                        case "REGION":
                            RegionVisible = true;
                            MarketVisible = false;
                            regionId = Core.Logic.Client.GetCurrentRegionId().ToString();
                            marketId = (Core.Logic.Client.GetCurrentMarketId() != (-1) ? Core.Logic.Client.GetCurrentMarketId() : 0).ToString();
                            break;
                        default:
                            RegionVisible = false;
                            MarketVisible = true;
                            regionId = (Core.Logic.Client.GetCurrentRegionId() != (-1) ? Core.Logic.Client.GetCurrentRegionId() : 0).ToString();
                            marketId = Core.Logic.Client.GetCurrentMarketId().ToString();

                            break;
                    }

                    // Asks the client to get or refresh this view model's data, and the callback's
                    // result decides navigation. With refresh set, a result of 0 goes back one
                    // page on the main thread, and any other result publishes a DeepLink naming
                    // the current refresh-data file without its extension. Without refresh, the
                    // page goes back only when there is no connection.
                    var date = await CRM.Logic.Client.GetOrRefreshData<object>(this.GetType(), null, (resultRefresh) =>
                    {
                        if (refresh == true)
                        {
                            if (resultRefresh == 0)
                                Dispatcher.BeginInvokeOnMainThread(async () => await Shell.Current.GoToAsync("..")); 
                            else
                            {
                                if (refresh)
                                    DeepLink.Publish(new { pagename = System.IO.Path.GetFileNameWithoutExtension(Core.Logic.Client.GetCurrentPageRefreshDataFilePath()), objectname = @"""" });
                            }
                        }
                        else if (Core.Logic.Client.HasConnection() == false)
                        {
                            Dispatcher.BeginInvokeOnMainThread(async () => await Shell.Current.GoToAsync(".."));
                        }
                    });

                    // The rows of the region and market, then the chart built from them, before
                    // the refresh-file path is removed and after the data request has finished.
                    DataRegion = CRM.Logic.Client.GetItems<DBWallet>(Core.Logic.Client.GetOrRefreshItemsUrl<DBWallet>(int.Parse(regionId), int.Parse(marketId)), false, true, true).ToList();
                    CreateChartRegion();

                    Core.Logic.Client.RemoveCurrentPageRefreshDataFilePath();

                    if (refresh == true && refreshByTab == false)
                        date = await CRM.Logic.Client.GetOrRefreshData<object>(this.GetType(), null, (resultRefresh) =>
                        {
                            if (resultRefresh == 0)
                                Dispatcher.BeginInvokeOnMainThread(async () => await Shell.Current.GoToAsync(".."));
                            else
                            {
                                if (refresh)
                                    DeepLink.Publish(new { pagename = System.IO.Path.GetFileNameWithoutExtension(Core.Logic.Client.GetCurrentPageRefreshDataFilePath()), objectname = @"""" });
                            }
                        });                   

                    // The header is looked up by the region id on the REGION tab and by the market
                    // id on other tabs.
                    var walletHeaderId = selectedTab == "REGION" ? regionId : marketId;
                    var walletHeader = CRM.Logic.Client.GetItem<DBWalletHeader>(walletHeaderId, true);
                    // When the header's local data file exists, LastSync shows the hours since
                    // that file was last written.
                    if (System.IO.File.Exists(CRM.Logic.Client.GetDataFileLocalPath<DBWalletHeader>(CRM.Logic.Client.GetOrRefreshItemUrl<DBWalletHeader>(walletHeaderId), walletHeaderId.ToString())))
                        LastSync = Core.Logic.Labels.UpdatedOnLabel + CRM.Logic.Client.UpdateHoursPassed(System.IO.File.GetLastWriteTimeUtc(CRM.Logic.Client.GetDataFileLocalPath<DBWalletHeader>(CRM.Logic.Client.GetOrRefreshItemUrl<DBWalletHeader>(walletHeaderId), walletHeaderId.ToString()))) + " " + Core.Logic.Labels.AgoLabel;
                    else
                        LastSync = Core.Logic.Labels.UpdatedOnLabel + System.IO.File.GetLastWriteTimeUtc(CRM.Logic.Client.GetDataFileLocalPath<DBWalletHeader>(CRM.Logic.Client.GetOrRefreshItemUrl<DBWalletHeader>(walletHeaderId), walletHeaderId.ToString())) + " " + Core.Logic.Labels.AgoLabel;

                    // A creation time on the header, when present, overrides the file-based text.
                    if (walletHeader != null)
                    {
                        if (walletHeader.DataCreation != null)
                        {
                            LastSync = Core.Logic.Labels.UpdatedOnLabel + CRM.Logic.Client.UpdateHoursPassed((DateTime)walletHeader.DataCreation) + " " + Core.Logic.Labels.AgoLabel;
                        }
                    }

                    // On the REGION tab, agents see the region name plus a region word as subtitle
                    // and others see the header's region name; other tabs show the market name
                    // plus a market word. The region title holds the header's region total on the
                    // REGION tab, wrapped in PendingLabel for agents. On other tabs, non-agents
                    // get the header's market total wrapped the same way and agents get an empty
                    // title. Branches that read walletHeader need it non-null, or the exception
                    // ends in the catch below.
                    SubTitleRegion = selectedTab == "REGION" ? userRole == "Agent" ? _regionName + " " + Core.Logic.Labels.RegionLowerCaseLabel : walletHeader.RegionName : _marketName + " " + Core.Logic.Labels.MarketLowerCaseLabel;
                    SubTitleMarket = selectedTab == "REGION" ? "" : userRole != "Agent" ? walletHeader.MarketName : "";
                    TitleTotalWalletRegion = selectedTab == "REGION" ? userRole != "Agent" ? walletHeader.TitleTotalWalletRegion : Core.Logic.Labels.PendingLabel.Replace("{0}", walletHeader.TitleTotalWalletRegion) : "";
                    TitleTotalWalletMarket = selectedTab == "REGION" ? "" : userRole != "Agent" ? Core.Logic.Labels.PendingLabel.Replace("{0}", walletHeader.TitleTotalWalletMarket) : "";

                }
                catch (Exception ex)
                {
                    // This code runs off the UI thread, so the alert is posted to the main thread.
                    Dispatcher.BeginInvokeOnMainThread(async () => await App.Current.MainPage.DisplayAlert(Core.Logic.Labels.AlertaLabel, ExceptionManager.GetDescription(ex), Core.Logic.Labels.Ok));


                }
            });
            UserDialogs.Instance.HideLoading();
            IsBusy = false;
        }

        /// <summary>
        /// Replaces Regions with the client's selected-data view of the current list, then asks for
        /// filter categories. GetFilterCategories writes the name straight into _regionName through
        /// ref, which bypasses the RegionName setter and its notification. The popup opens only for
        /// two or more categories; a null result or a single category shows nothing.
        /// </summary>
        void LoadRegions()
        {
            // get and show data
            Regions = CRM.Logic.Client.GetFilterSelectedMultipleData<DBRegion>(_regions, nameof(DBRegion.SelectedRegionId));
            List<DBRegion> regionsFilter = CRM.Logic.Client.GetFilterCategories<DBRegion>(_regions, nameof(DBRegion.SelectedRegionId), ref _regionName);

            if (regionsFilter == null)
                return;

            if (regionsFilter.Count > 1)
            {
                // Each category becomes a filter item of the region popup kind and is passed to
                // the FilterPopupShow overload that takes a list.
                var RegionsItems = regionsFilter.Select(o => CRM.Logic.Client.FillFilterModel(o, (int)FilterRegionPopups.Region, false)).ToList();

                FilterPopupShow(RegionsItems);
            }
        }

        /// <summary>
        /// Market counterpart of LoadRegions: it writes _marketName through ref and opens the popup
        /// only for two or more categories.
        /// </summary>
        void LoadMarkets()
        {
            // get and show data
            Markets = CRM.Logic.Client.GetFilterSelectedMultipleData<DBMarket>(_markets, nameof(DBMarket.SelectedMarketId));
            List<DBMarket> marketsFilter = CRM.Logic.Client.GetFilterCategories<DBMarket>(_markets, nameof(DBMarket.SelectedMarketId), ref _marketName);

            if (marketsFilter == null)
                return;

            if (marketsFilter.Count > 1)
            {
                var MarketsItems = marketsFilter.Select(o => CRM.Logic.Client.FillFilterModel(o, (int)FilterMarketPopups.Market, false)).ToList();

                FilterPopupShow(MarketsItems);
            }
        }

        /// <summary>
        /// The selected item must be a string for the cast to succeed. The tab is stored before
        /// reloading so the load and the chart use it. If a load is already running, the tab still
        /// changes, but this reload is dropped by the IsBusy check.
        /// </summary>
        public void Segment_ItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            selectedTab = (string)e.SelectedItem;
            LoadDataByRol(true, true);
        }

        async void RefreshTab()
        {
            CreateChartRegion();
        }

        /// <summary>
        /// List properties compare by reference. Assigning a new list raises a change even when its
        /// contents are the same, while edits to the held list raise none.
        /// </summary>
        public List<string> Tabs
        {
            get => _tabs;
            set
            {
                if (_tabs == value)
                    return;
                SetProperty(ref _tabs, value);
            }
        }

        public MultiBarStackChart MultiBarChartRegion
        {
            get => _multiBarChartRegion;
            set
            {
                if (_multiBarChartRegion == value)
                    return;
                SetProperty(ref _multiBarChartRegion, value);
            }
        }

        public MultiBarStackChart MultiBarChartRegionAxis
        {
            get => _multiBarChartRegionAxis;
            set
            {
                if (_multiBarChartRegionAxis == value)
                    return;
                SetProperty(ref _multiBarChartRegionAxis, value);
            }
        }

        public bool RegionVisible
        {
            get => _regionVisible;
            set
            {
                if (_regionVisible == value)
                    return;
                SetProperty(ref _regionVisible, value);
            }
        }
        public bool MarketVisible
        {
            get => _marketVisible;
            set
            {
                if (_marketVisible == value)
                    return;
                SetProperty(ref _marketVisible, value);
            }
        }
        public string LastSync
        {
            get => _lastSync;
            set
            {
                if (_lastSync == value)
                    return;
                SetProperty(ref _lastSync, value);
            }
        }

        public string SubTitleRegion 
        { 
            get => _subTitleRegion;
            set 
            { 
                if (_subTitleRegion == value) return; 
                SetProperty(ref _subTitleRegion, value); 
            } 
        }

        public string SubTitleMarket
        {
            get => _subTitleMarket;
            set
            {
                if (_subTitleMarket == value) return;
                SetProperty(ref _subTitleMarket, value);
            }
        }

        public string TitleTotalWalletRegion 
        { 
            get => _titleTotalWalletRegion;
            set 
            { 
                if (_titleTotalWalletRegion == value) return; 
                SetProperty(ref _titleTotalWalletRegion, value); 
            } 
        }

        public string TitleTotalWalletMarket
        {
            get => _titleTotalWalletMarket;
            set
            {
                if (_titleTotalWalletMarket == value) return;
                SetProperty(ref _titleTotalWalletMarket, value);
            }
        }
        
        /// <summary>
        /// Set from the client on each load. LoadRegions can also change the field through ref
        /// without raising a notification.
        /// </summary>
        public string RegionName
        {
            get => _regionName;
            set
            {
                if (_regionName == value)
                    return;
                SetProperty(ref _regionName, value);
            }
        }
        public string MarketName {
            get => _marketName;
            set
            {
                if (_marketName == value) return;

                SetProperty(ref _marketName, value);
            }
        }

        public List<DBRegion> Regions 
        {
            get => _regions;
            set {
                if (_regions == value)
                    return;
                SetProperty(ref _regions, value);
            }
        }
        
        public List<DBMarket> Markets
        {
            get => _markets;
            set
            {
                if (_markets == value)
                    return;
                SetProperty(ref _markets, value);
            }
        }

        public List<DBWallet> DataRegion
        {
            get => _dataRegion;
            set
            {
                if (_dataRegion == value)
                    return;
                SetProperty(ref _dataRegion, value);
            }
        }

        public List<DBWallet> DataMarket
        {
            get => _dataMarket;
            set
            {
                if (_dataMarket == value)
                    return;
                SetProperty(ref _dataMarket, value);
            }
        }

        public int DynamicHeight 
        {
            get => _dynamicHeight;
            set
            {
                if (_dynamicHeight == value)
                    return;
                SetProperty(ref _dynamicHeight, value);
            }
        }

        /// <summary>
        /// Target of FilterCommand: the REGION tab opens the region filter, and any other tab opens
        /// the market filter.
        /// </summary>
        async void FilterPopupShow()
        {
            switch (selectedTab)
            {
                case "REGION":

                    LoadRegions();

                    break;
                default:

                    LoadMarkets();

                    break;
            }
        }
    }
}
