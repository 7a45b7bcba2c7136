/*
 * Drives a sales activity report screen whose content depends on the user role read at
 * construction: sales managers see vendor data, regional managers and marketing reps see region
 * data, and market users see market data. Loading goes through the base LoadData with a callback,
 * and LoadDataByRol fetches the role's report into the wallet, fills the picker list, sets the
 * last-sync label, shows one of three sections and builds its charts. The CreateChart methods turn
 * the role's DataVendors, DataRegions or DataMarkets rows into a bar-line series ordered by
 * creation date and a pie chart of the three counts, then derive goal and subtitle text. A refresh
 * resets every collection and then either drills into the id carried in ItemId or reloads by role.
 * Tab changes and the picker name setters trigger narrower reloads, and tapping a row navigates to
 * the detail page.
 */
using CRM.Helpers;
using System.Collections.Generic;
using Microcharts;
using SkiaSharp;
using Microcharts.Forms;
using System.Linq;
using Xamarin.Forms;
using CRM.Models;
using System;
using CRM.Controls;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CRM.Views;

namespace CRM.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public partial class SalesWorkReportViewModel : BaseViewModel
    {
        /// <summary>
        /// Filled from the Shell query parameter of the same name; only the part before the first
        /// ';' is used as the vendor or region id.
        /// </summary>
        private string itemId;

        private List<string> _tabs;
        /// <summary>
        /// The vendor, region and market charts come from the constructor's ChartViews; the
        /// CreateChart methods overwrite their series and styling.
        /// </summary>
        MultiBarLineChart _multiBarLineChartVendor;
        MultiBarLineChart _multiBarLineChartRegion;
        MultiBarLineChart _multiBarLineChartMarket;
        MultiBarLineChart _multiBarLineChartAxisVendor;
        MultiBarLineChart _multiBarLineChartAxisRegion;
        MultiBarLineChart _multiBarLineChartAxisMarket;
        /// <summary>
        /// Whichever CreateChart method ran last decides the entries this pie shows.
        /// </summary>
        PieChart _pieChart;
        public ObservableCollection<DBWallet> _wallet;
        private string userRole;
        private List<int> _years;
        /// <summary>
        /// Written by LoadDataByRol and ExecuteRefreshCommand; SelectedYear has no getter, so the
        /// value is only held here.
        /// </summary>
        private int _selectedYear;
        private List<DBVendor> _vendors;
        private List<DBRegion> _regions;
        private List<DBMarket> _markets;
        private string _vendorName;
        private string _regionName;
        private string _marketName;
        private string _lastSyncVendor;
        private string _lastSyncRegion;
        private string _lastSyncMarket;
        private string _subTitleVendor;
        private string _subTitleRegion;
        private string _subTitleMarket;
        private string _goalSaleTitleVendor;
        private string _goalSaleTitleRegion;
        private string _goalSaleTitleMarket;
        /// <summary>
        /// The three data collections are replaced with new instances rather than cleared, so their
        /// setters notify the bindings.
        /// </summary>
        private ObservableCollection<DBSalesWorkYear> _dataVendors;
        private ObservableCollection<DBSalesWorkYear> _dataRegions;
        private ObservableCollection<DBSalesWorkYear> _dataMarkets;
        /// <summary>
        /// Each role path sets exactly one of these three flags to true, so only one report section
        /// is shown.
        /// </summary>
        private bool _vendorVisible;
        private bool _regionVisible;
        private bool _marketVisible;
        private string selectedTab;
        /// <summary>
        /// Pixel sizes picked from the device height class; both stay 0 when the class is not Tall,
        /// Normal or Small.
        /// </summary>
        private int _dynamicHeight;
        private int _dynamicWidth;
        public Command RefreshCommand { get; }
        public Command FilterCommand{ get; }
        /// <summary>
        /// Each chart is the instance already held by its ChartView, and the CreateChart methods
        /// change that instance in place rather than replacing it. A view whose Chart is not a
        /// MultiBarLineChart leaves the matching field null. The three builders share one pie chart.
        /// </summary>
        public SalesWorkReportViewModel(ChartView chartVendorView, ChartView chartRegionView, ChartView chartMarketView)
        {
            // Both commands start LoadData on a thread-pool thread; it runs their callbacks on the
            // main thread.
            RefreshCommand = new Command(() => Task.Run(() => LoadData(reload: true, () => ExecuteRefreshCommand())));
            // Reloads, then calls LoadMarkets, which rebuilds the market chart once the market
            // rows have loaded.
            FilterCommand = new Command(() => Task.Run(() => LoadData(reload: true, () => LoadMarkets())));
            // Rows tapped in a report list navigate to their detail page.
            ItemTapped = new Command<DBSalesWorkYear>(OnItemSelected);

            MultiBarLineChartVendor = chartVendorView.Chart as MultiBarLineChart;
            MultiBarLineChartRegion = chartRegionView.Chart as MultiBarLineChart;
            MultiBarLineChartMarket = chartMarketView.Chart as MultiBarLineChart;
            // A new pie chart is created here because the views supply only the three bar-line
            // charts.
            PieChart = new PieChart();
            // The role is read once, so later changes to Settings do not change which report this
            // instance loads.
            userRole = Settings.UserRoleName;

            // Sizes are computed once per view model, not on rotation or resize.
            SetDynamicHeight();
            SetDynamicWidth();
        }

        /// <summary>
        /// Maps the height class to a chart height: Tall gives 300, Normal 200 and Small 150.
        /// </summary>
        private void SetDynamicHeight()
        {
            // The reset to 0 means an unknown height class still raises PropertyChanged with a
            // defined value.
            DynamicHeight = 0;

            switch (DeviceType.HeightClass)
            {
                case "Tall":
                    DynamicHeight = 300;
                    break;
                case "Normal":
                    DynamicHeight = 200;
                    break;
                case "Small":
                    DynamicHeight = 150;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Width is also chosen from the height class: Tall gives 500, Normal 400 and Small 300;
        /// any other class leaves 0.
        /// </summary>
        private void SetDynamicWidth()
        {
            DynamicWidth = 0;

            switch (DeviceType.HeightClass)
            {
                case "Tall":
                    DynamicWidth = 500;
                    break;
                case "Normal":
                    DynamicWidth = 400;
                    break;
                case "Small":
                    DynamicWidth = 300;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A null item, such as a cleared selection, is ignored.
        /// </summary>
        private async void OnItemSelected(DBSalesWorkYear item)
        {
            if (item == null)
                return;
            // The route passes the row's IdVendorRegionMarket with surrounding whitespace trimmed
            // as ItemId, plus the Constants.SalesbyCharts value as JsonCharts, to the detail
            // page's view model.
            await Shell.Current.GoToAsync($"{nameof(SalesWorkDetailPage)}?{nameof(SalesWorkRptDetailViewModel.ItemId)}={item.IdVendorRegionMarket.Trim()}&{nameof(SalesWorkRptDetailViewModel.JsonCharts)}={Constants.SalesbyCharts}");
        }

        /// <summary>
        /// Called after a tab change; without a selected tab there is nothing to filter by, so it
        /// returns before loading.
        /// </summary>
        private async void RefreshTab()
        {
            if (string.IsNullOrEmpty(SelectedTab))
                return;

            // Awaited, so the role reload finishes before this method completes; exceptions
            // surface on the async void.
            await LoadData(reload: true, () => LoadDataByRol(refresh: true, false)); 
        }

        /// <summary>
        /// For the sales manager, regional manager and marketing rep roles it loads only when
        /// ItemId carries no id, because with an id ExecuteRefreshCommand drills into that entry
        /// instead; the market role loads in every case.
        /// </summary>
        private async void LoadDataByRol(bool refresh, bool refreshByTab)
        {  
            string _idVendor = string.Empty;
            // Picks the largest value in Years, or 0 when the list is empty.
            SelectedYear = Years.Count > 0 ? Years.OrderByDescending(y => y).First() : 0;

            // For ItemId "A;B" the id is "A"; with no ';' the whole string is kept.
            if(!string.IsNullOrEmpty(ItemId))
                _idVendor = ItemId.Split(';')[0];

            switch (userRole)
            {
                case Constants.SalesManager:
                    if (string.IsNullOrEmpty(_idVendor))
                    {
                        // clear: false keeps the wallet's existing data while the vendor report is
                        // fetched; the chart is built only after this await, so CreateChartVendor
                        // reads the fetched rows.
                        await base.GetDataWalletAsync(Constants.ReportSalesByVendor, clear: false);
                        LoadVendors();
                        // The label joins the Constants.LastUpdate text and the report's last sync
                        // date with one space.
                        LastSyncVendor = $"{Constants.LastUpdate} {WalletOptions.LastSyncUpdateDate(Constants.ReportSalesByVendor)}";
                        VendorVisible = true;
                        RegionVisible = false;
                        MarketVisible = false;
                        // CreateChartVendor indexes the last row of DataVendors, so it expects at
                        // least one row to be loaded.
                        CreateChartVendor();
                        // Opens the Shell flyout once the chart is ready.
                        Xamarin.Forms.Shell.Current.FlyoutIsPresented = true;
                    }
                    break;
                case Constants.RegionalManager:
                    if (string.IsNullOrEmpty(_idVendor))
                    {
                        await base.GetDataWalletAsync(Constants.ReportSalesByRegion, clear: false);
                        LoadRegions();
                        LastSyncRegion = $"{Constants.LastUpdate} {WalletOptions.LastSyncUpdateDate(Constants.ReportSalesByRegion)}";
                        VendorVisible = false;
                        RegionVisible = true;
                        MarketVisible = false;
                        CreateChartRegion();
                        Xamarin.Forms.Shell.Current.FlyoutIsPresented = true;
                    }
                    break;
                // Marketing reps follow the regional manager path exactly, using the region report
                // and section.
                case Constants.MarketingRep:
                    if (string.IsNullOrEmpty(_idVendor))
                    {
                        await base.GetDataWalletAsync(Constants.ReportSalesByRegion, clear: false);
                        LoadRegions();
                        LastSyncRegion = $"{Constants.LastUpdate} {WalletOptions.LastSyncUpdateDate(Constants.ReportSalesByRegion)}";
                        VendorVisible = false;
                        RegionVisible = true;
                        MarketVisible = false;
                        CreateChartRegion();
                        Xamarin.Forms.Shell.Current.FlyoutIsPresented = true;
                    }
                    break;
                // No CreateChartMarket call here: LoadMarkets builds the market chart in its own
                // continuation after the market rows load.
                case Constants.Markets:
                    await base.GetDataWalletAsync(Constants.ReportSalesByMarket, clear: false);
                    LoadMarkets();
                    LastSyncMarket = $"{Constants.LastUpdate} {WalletOptions.LastSyncUpdateDate(Constants.ReportSalesByMarket)}";
                    VendorVisible = false;
                    RegionVisible = false;
                    MarketVisible = true;
                    break;
                default:                   
                    break;
            }
        }

        /// <summary>
        /// Projects each vendor row onto Vendor, the three counts and CreationDate, and orders by
        /// CreationDate ascending so the series run in time order.
        /// </summary>
        private void CreateChartVendor()
        {
            var vendor = from d in DataVendors
                       select new DBSalesWorkYear
                       {
                           Vendor = d.Vendor,
                           QualifiedProspecs = d.QualifiedProspecs,
                           Quotes = d.Quotes,
                           NotInterested = d.NotInterested,
                           CreationDate = d.CreationDate,
                       };

            // Only the Series of the built chart is copied; the view keeps its own chart instance,
            // which is then restyled in place. The cast throws if the base builder returns another
            // chart type.
            var result = (MultiBarLineChart)base.CreateMultiBarLineChart(vendor.OrderBy(x => x.CreationDate).ToList());
            _multiBarLineChartVendor.Series = result.Series;
            _multiBarLineChartVendor.LabelOrientation = Orientation.Horizontal;
            _multiBarLineChartVendor.XAxisPosition = Position.Bottom;
            _multiBarLineChartVendor.LineMode = LineMode.Straight;
            _multiBarLineChartVendor.XLabelOrientation = Orientation.Vertical;
            _multiBarLineChartVendor.LabelTextSize = 50f;
            _multiBarLineChartVendor.LabelColor = SKColors.Black;

            // The pie is built from the same rows reduced to NotInterested, Quotes and
            // QualifiedProspecs.
            var series = from d in DataVendors
                         select new DBWallet
                         {
                             NotInterested = d.NotInterested,
                             Quotes = d.Quotes,
                             QualifiedProspecs = d.QualifiedProspecs
                         };

            // The wallet builder's result is cast to BarChart only to take its Entries for the
            // shared pie chart.
            var stackedChart = (BarChart)base.CreateWalletChart(series.ToList());
            _pieChart.Entries = stackedChart.Entries;
            _pieChart.LabelOrientation = Orientation.Horizontal;
            _pieChart.LabelTextSize = 50f;
            _pieChart.LabelColor = SKColors.Black;

            GoalSaleTitleVendor = WalletOptions.SalesGoalVendor(DataVendors);
            // The subtitle uses DataVendors in its stored order, not sorted by date: with three
            // rows, Count() - 1 is 2, so the third row's MonthName is paired with the first row's
            // Year.
            SubTitleVendor = $"{DataVendors[DataVendors.Count() - 1].MonthName} {DataVendors.FirstOrDefault().Year}";
        }

        /// <summary>
        /// Same steps as CreateChartVendor over DataRegions, keeping Region instead of Vendor and
        /// writing the region goal and subtitle.
        /// </summary>
        private void CreateChartRegion()
        {
            var region = from d in DataRegions
                         select new DBSalesWorkYear
                         {
                             Region = d.Region,
                             QualifiedProspecs = d.QualifiedProspecs,
                             Quotes = d.Quotes,
                             NotInterested = d.NotInterested,
                             CreationDate = d.CreationDate,
                         };

            var result = (MultiBarLineChart)base.CreateMultiBarLineChart(region.OrderBy(x => x.CreationDate).ToList());
            _multiBarLineChartRegion.Series = result.Series;
            _multiBarLineChartRegion.LabelOrientation = Orientation.Horizontal;
            _multiBarLineChartRegion.XAxisPosition = Position.Bottom;
            _multiBarLineChartRegion.LineMode = LineMode.Straight;
            _multiBarLineChartRegion.XLabelOrientation = Orientation.Vertical;
            _multiBarLineChartRegion.LabelTextSize = 50f;
            _multiBarLineChartRegion.LabelColor = SKColors.Black;

            var series = from d in DataRegions
                         select new DBWallet
                         {
                             NotInterested = d.NotInterested,
                             Quotes = d.Quotes,
                             QualifiedProspecs = d.QualifiedProspecs
                         };

            var stackedChart = (BarChart)base.CreateWalletChart(series.ToList());
            _pieChart.Entries = stackedChart.Entries;
            _pieChart.LabelOrientation = Orientation.Horizontal;
            _pieChart.LabelTextSize =50f;
            _pieChart.LabelColor = SKColors.Black;

            GoalSaleTitleRegion = WalletOptions.SalesGoalRegion(DataRegions);
            SubTitleRegion = $"{DataRegions[DataRegions.Count() - 1].MonthName} {DataRegions.FirstOrDefault().Year}";
        }

        /// <summary>
        /// Same steps as CreateChartVendor over DataMarkets, keeping MarketName and writing the
        /// market goal and subtitle.
        /// </summary>
        private void CreateChartMarket()
        {
            var market = from d in DataMarkets
                         select new DBSalesWorkYear
                         {
                             MarketName = d.MarketName,
                             QualifiedProspecs = d.QualifiedProspecs,
                             Quotes = d.Quotes,
                             NotInterested = d.NotInterested,
                             CreationDate = d.CreationDate,
                         };

            var result = (MultiBarLineChart)base.CreateMultiBarLineChart(market.OrderBy(x => x.CreationDate).ToList());
            _multiBarLineChartMarket.Series = result.Series;
            _multiBarLineChartMarket.LabelOrientation = Orientation.Horizontal;
            _multiBarLineChartMarket.XAxisPosition = Position.Bottom;
            _multiBarLineChartMarket.LineMode = LineMode.Straight;
            _multiBarLineChartMarket.XLabelOrientation = Orientation.Vertical;
            _multiBarLineChartMarket.LabelTextSize = 50f;
            _multiBarLineChartMarket.LabelColor = SKColors.Black;

            var series = from d in DataMarkets
                         select new DBWallet
                         {
                             NotInterested = d.NotInterested,
                             Quotes = d.Quotes,
                             QualifiedProspecs = d.QualifiedProspecs
                         };

            var stackedChart = (BarChart)base.CreateWalletChart(series.ToList());
            _pieChart.Entries = stackedChart.Entries;
            _pieChart.LabelOrientation = Orientation.Horizontal;
            _pieChart.LabelTextSize = 50f;
            _pieChart.LabelColor = SKColors.Black;

            GoalSaleTitleMarket = WalletOptions.SalesGoalMarket(DataMarkets);
            SubTitleMarket = $"{DataMarkets[DataMarkets.Count() - 1].MonthName} {DataMarkets.FirstOrDefault().Year}";
        }

        /// <summary>
        /// Callback of RefreshCommand: it empties Years, the three data lists and Markets before
        /// any reload, so stale rows cannot survive into the new load.
        /// </summary>
        private void ExecuteRefreshCommand()
        {
            Years = new List<int>();
            SelectedYear = 0;

            DataVendors = new ObservableCollection<DBSalesWorkYear>();
            DataRegions = new ObservableCollection<DBSalesWorkYear>();
            DataMarkets = new ObservableCollection<DBSalesWorkYear>();
            Markets = new List<DBMarket>();

            // The selected tab text serves as the year to load.
            var year = SelectedTab;

            // The null-or-whitespace check also covers the empty case; with no tab the year
            // becomes MinYear() + 1 as text, so a MinYear() of N gives the string for N + 1.
            if (string.IsNullOrEmpty(SelectedTab) || string.IsNullOrWhiteSpace(SelectedTab))
                year = ((WalletOptions.MinYear()) + 1).ToString();

            switch (userRole)
            {
                // With an id in ItemId the manager's section is shown and that vendor's rows for
                // the year are loaded first.
                case Constants.SalesManager:
                    if (!string.IsNullOrEmpty(ItemId))
                    {
                        VendorVisible = true;
                        RegionVisible = false;
                        MarketVisible = false;
                        List<Task> tasks = new List<Task>
                        {
                            LoadByVendor(ItemId.Split(';')[0],year)
                        };
                        // ContinueWith runs even if LoadByVendor faulted, so the branch rests only
                        // on whether DataVendors received rows.
                        Task.WhenAll(tasks).ContinueWith(t =>
                        {
                            if (DataVendors.Count > 0)
                            {
                                // The first row's id gets a trailing ';' to match the "id;..."
                                // shape ItemId carries.
                                string idVendor = $"{DataVendors.FirstOrDefault().IdVendorRegionMarket};";
                                Task.Run(() => LoadData(reload: true, () => LoadDataSalesWorkByVendor(idVendor,year)));
                            }
                            else
                            {
                                // No vendor rows for that id and year, so the screen falls back to
                                // the manager's normal vendor report.
                                Task.Run(() => LoadData(reload: true, () => LoadDataByRol(refresh: true, false)));
                            }
                        });

                    }
                    else
                    {
                        //ReloadData
                        WalletOptions.ClearReportSales();
                        Task.Run(() => LoadData(reload: true, () => LoadDataByRol(refresh: true, false)));
                    }
                    break;
                // Regional managers drill down the same way, but through LoadByRegion and
                // DataRegions.
                case Constants.RegionalManager:
                    if (!string.IsNullOrEmpty(ItemId))
                    {
                        VendorVisible = false;
                        RegionVisible = true;
                        MarketVisible = false;

                        List<Task> tasks = new List<Task>
                        {
                             LoadByRegion(ItemId.Split(';')[0],year)
                        };
                        Task.WhenAll(tasks).ContinueWith(t =>
                            {
                                if (DataRegions.Count > 0)
                                {
                                    string idVendor = $"{DataRegions.FirstOrDefault().IdVendorRegionMarket};";
                                     Task.Run(() => LoadData(reload: true, () => LoadDataSalesWorkByVendor(idVendor,year)));
                                }
                                else
                                {
                                     Task.Run(() => LoadData(reload: true, () => LoadDataByRol(refresh: true, false)));
                                }
                            });

                    }
                    else
                    {
                        //ReloadData
                        WalletOptions.ClearReportSales();
                         Task.Run(() => LoadData(reload: true, () => LoadDataByRol(refresh: true, false)));
                    }
                    break;
                // Marketing reps repeat the regional manager branch.
                case Constants.MarketingRep:
                    if (!string.IsNullOrEmpty(ItemId))
                    {
                        VendorVisible = false;
                        RegionVisible = true;
                        MarketVisible = false;

                        List<Task> tasks = new List<Task>
                        {
                             LoadByRegion(ItemId.Split(';')[0], year)
                        };
                        Task.WhenAll(tasks).ContinueWith(t =>
                        {
                            if (DataRegions.Count > 0)
                            {
                                string idVendor = $"{DataRegions.FirstOrDefault().IdVendorRegionMarket};";
                                 Task.Run(() => LoadData(reload: true, () => LoadDataSalesWorkByVendor(idVendor, year)));
                            }
                            else
                            {
                                 Task.Run(() => LoadData(reload: true, () => LoadDataByRol(refresh: true, false)));
                            }
                        });

                    }
                    else
                    {
                        //ReloadData
                        WalletOptions.ClearReportSales();
                         Task.Run(() => LoadData(reload: true, () => LoadDataByRol(refresh: true, false)));
                    }
                    break;
                // Market users reload their market whether or not ItemId holds an id.
                case Constants.Markets:
                    Task.Run(() => LoadData(reload: true, () => LoadDataByRol(refresh: true, false)));
                    break;
                default:
                    break;
            }
        }

        #region Properties
        public List<int> Years
        {
            get => _years;
            set
            {
                _years = value;
                OnPropertyChanged(nameof(Years));
            }
        }
        /// <summary>
        /// Write-only; nothing can read the selected year through this property.
        /// </summary>
        public int SelectedYear
        {
            set
            {
                _selectedYear = value;
            }
        }

        /// <summary>
        /// The market chart is built in the continuation, on the calling (main) thread, only after
        /// LoadSalesWorkByMarket has completed, so it sees the loaded DataMarkets.
        /// </summary>
        private void LoadMarkets()
        {
            Task[] loadMarketAsync =
                                        {
                                             LoadSalesWorkByMarket(),
                                        };

            Task.WhenAll(loadMarketAsync).ContinueWith(t =>
            {
                CreateChartMarket();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public ObservableCollection<DBWallet> Wallet
        {
            get { return _wallet; }
            set
            {
                _wallet = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Assigning the instance already held raises no event; the CreateChart methods change the
        /// held chart rather than assigning a new one.
        /// </summary>
        public MultiBarLineChart MultiBarLineChartVendor
        {
            get { return _multiBarLineChartVendor; }
            set
            {
                if (_multiBarLineChartVendor != value)
                {
                    _multiBarLineChartVendor = value;
                    OnPropertyChanged(nameof(MultiBarLineChartVendor));
                }
            }
        }

        public MultiBarLineChart MultiBarLineChartRegion
        {
            get { return _multiBarLineChartRegion; }
            set
            {
                if (_multiBarLineChartRegion != value)
                {
                    _multiBarLineChartRegion = value;
                    OnPropertyChanged(nameof(MultiBarLineChartRegion));
                }
            }
        }

        public MultiBarLineChart MultiBarLineChartMarket
        {
            get { return _multiBarLineChartMarket; }
            set
            {
                if (_multiBarLineChartMarket != value)
                {
                    _multiBarLineChartMarket = value;
                    OnPropertyChanged(nameof(MultiBarLineChartMarket));
                }
            }
        }
        /// <summary>
        /// The three axis charts are set only through these setters, each raising PropertyChanged
        /// when the instance changes.
        /// </summary>
        public MultiBarLineChart MultiBarLineChartAxisMarket
        {
            get { return _multiBarLineChartAxisMarket; }
            set
            {
                if (_multiBarLineChartAxisMarket != value)
                {
                    _multiBarLineChartAxisMarket = value;
                    OnPropertyChanged(nameof(MultiBarLineChartAxisMarket));
                }
            }
        }

        public MultiBarLineChart MultiBarLineChartAxisVendor
        {
            get { return _multiBarLineChartAxisVendor; }
            set
            {
                if (_multiBarLineChartAxisVendor != value)
                {
                    _multiBarLineChartAxisVendor = value;
                    OnPropertyChanged(nameof(MultiBarLineChartAxisVendor));
                }
            }
        }

        public MultiBarLineChart MultiBarLineChartAxisRegion
        {
            get { return _multiBarLineChartAxisRegion; }
            set
            {
                if (_multiBarLineChartAxisRegion != value)
                {
                    _multiBarLineChartAxisRegion = value;
                    OnPropertyChanged(nameof(MultiBarLineChartAxisRegion));
                }
            }
        }

        /// <summary>
        /// The same reference check applies; the constructor's assignment is the one that raises
        /// PropertyChanged.
        /// </summary>
        public PieChart PieChart
        {
            get { return _pieChart; }
            set
            {
                if (_pieChart != value)
                {
                    _pieChart = value;
                    OnPropertyChanged(nameof(PieChart));
                }
            }
        }

        /// <summary>
        /// Raises no PropertyChanged; it is read when loading and refreshing, not bound.
        /// </summary>
        public string ItemId
        {
            get => itemId; 
            set
            {
                itemId = value;
            }
        }

        /// <summary>
        /// Matches vendors whose FirstName equals ProtoTypeId and VendorAttribute joined by one
        /// space (FirstName is no stored column, so the rows are read first). Sorting by that same
        /// name adds no order among the matches.
        /// </summary>
        private void LoadVendors()
        {
            string vendor = $"{WalletOptions.ProtoTypeId} {WalletOptions.VendorAttribute}";
            Vendors = DataBase.object_connection.Table<DBVendor>().ToList().Where(v => v.FirstName == vendor).OrderByDescending(v => v.FirstName).ToList();
        }

        /// <summary>
        /// Only the regions whose RegionManager is the current user's prototype id are loaded,
        /// sorted by region name descending (both are read from the rows, not as columns).
        /// </summary>
        private void LoadRegions()
        {
            Regions = DataBase.object_connection.Table<DBRegion>().ToList().Where(r => r.RegionManager == WalletOptions.UserPrototypeId).OrderByDescending(m => m.RegionName).ToList();
        }

        /// <summary>
        /// The vendor picker's source, filled by LoadVendors.
        /// </summary>
        public List<DBVendor> Vendors
        {
            get { return _vendors; }
            set
            {
                _vendors = value;
                OnPropertyChanged(nameof(Vendors));
            }
        }
        /// <summary>
        /// Write-only picker binding: a non-empty name resets DataVendors and fetches the vendor
        /// report filtered by SelectedTab, while null or empty reloads the role's default view. The
        /// LoadData task is not awaited, so the setter returns before the fetch ends.
        /// </summary>
        public string VendorName
        {
            set
            {
                _vendorName = value;
                if (!string.IsNullOrEmpty(value))
                {
                    DataVendors = new ObservableCollection<DBSalesWorkYear>();
                    // The vendor picker loads the ReportSalesByVendor report.
                    LoadData(reload: true, async () => await base.GetDataWalletAsync(Constants.ReportSalesByVendor,SelectedTab));
                }
                else
                {
                    //ReloadData
                    LoadDataByRol(refresh: true, false);
                }
            }
        }
        /// <summary>
        /// Same rule as VendorName, applied to DataRegions. It loads the ReportSalesByMarket report,
        /// which holds the regions of the user's market (the region report only the user's own).
        /// </summary>
        public string RegionName
        {
            set
            {
                _regionName = value;
                if (!string.IsNullOrEmpty(value))
                {
                    DataRegions = new ObservableCollection<DBSalesWorkYear>();
                    LoadData(reload: true, async () => await base.GetDataWalletAsync(Constants.ReportSalesByMarket,SelectedTab));
                }
                else
                {
                    //ReloadData
                    LoadDataByRol(refresh: true, false);
                }
            }
        }
        /// <summary>
        /// A non-empty name resets DataMarkets and reloads the market rows through
        /// LoadSalesWorkByMarket; unlike LoadMarkets it does not rebuild the market chart
        /// afterwards. Null or empty reloads by role.
        /// </summary>
        public string MarketName
        {
            set
            {
                _marketName = value;
                if (!string.IsNullOrEmpty(value))
                {
                    DataMarkets = new ObservableCollection<DBSalesWorkYear>();
                    LoadData(reload: true, () => LoadSalesWorkByMarket());
                }
                else
                {
                    //ReloadData
                    LoadDataByRol(refresh: true, false);
                }
            }
        }
        /// <summary>
        /// The three LastSync labels hold Constants.LastUpdate followed by the report's last sync
        /// date, set in LoadDataByRol.
        /// </summary>
        public string LastSyncVendor
        {
            get { return _lastSyncVendor; }
            set
            {
                _lastSyncVendor = value;
                OnPropertyChanged(nameof(LastSyncVendor));
            }
        }
        public string LastSyncRegion
        {
            get { return _lastSyncRegion; }
            set
            {
                _lastSyncRegion = value;
                OnPropertyChanged(nameof(LastSyncRegion));
            }
        }
        public string LastSyncMarket
        {
            get { return _lastSyncMarket; }
            set
            {
                _lastSyncMarket = value;
                OnPropertyChanged(nameof(LastSyncMarket));
            }
        }
        /// <summary>
        /// Subtitles are set by the CreateChart methods as month name plus year.
        /// </summary>
        public string SubTitleVendor
        {
            get { return _subTitleVendor; }
            set
            {
                _subTitleVendor = value;
                OnPropertyChanged(nameof(SubTitleVendor));
            }
        }
        public string SubTitleRegion
        {
            get { return _subTitleRegion; }
            set
            {
                _subTitleRegion = value;
                OnPropertyChanged(nameof(SubTitleRegion));
            }
        }
        public string SubTitleMarket
        {
            get { return _subTitleMarket; }
            set
            {
                _subTitleMarket = value;
                OnPropertyChanged(nameof(SubTitleMarket));
            }
        }
        /// <summary>
        /// Goal titles come from the WalletOptions SalesGoal helpers for each data set.
        /// </summary>
        public string GoalSaleTitleVendor
        {
            get { return _goalSaleTitleVendor; }
            set
            {
                _goalSaleTitleVendor = value;
                OnPropertyChanged(nameof(GoalSaleTitleVendor));
            }
        }
        public string GoalSaleTitleRegion
        {
            get { return _goalSaleTitleRegion; }
            set
            {
                _goalSaleTitleRegion = value;
                OnPropertyChanged(nameof(GoalSaleTitleRegion));
            }
        }
        public string GoalSaleTitleMarket
        {
            get { return _goalSaleTitleMarket; }
            set
            {
                _goalSaleTitleMarket = value;
                OnPropertyChanged(nameof(GoalSaleTitleMarket));
            }
        }
        /// <summary>
        /// Bound to each report section's visibility; LoadDataByRol and ExecuteRefreshCommand set
        /// all three together.
        /// </summary>
        public bool VendorVisible
        {
            get { return _vendorVisible; }
            set
            {
                _vendorVisible = value;
                OnPropertyChanged(nameof(VendorVisible));
            }
        }
        public bool RegionVisible
        {
            get { return _regionVisible; }
            set
            {
                _regionVisible = value;
                OnPropertyChanged(nameof(RegionVisible));
            }
        }
        public bool MarketVisible
        {
            get { return _marketVisible; }
            set
            {
                _marketVisible = value;
                OnPropertyChanged(nameof(MarketVisible));
            }
        }
        /// <summary>
        /// Replacing the collection rather than clearing it raises PropertyChanged, so the views
        /// rebind to the new instance.
        /// </summary>
        public ObservableCollection<DBSalesWorkYear> DataVendors
        {
            get { return _dataVendors; }
            set
            {
                _dataVendors = value;
                OnPropertyChanged(nameof(DataVendors));
            }
        }
        public ObservableCollection<DBSalesWorkYear> DataRegions
        {
            get { return _dataRegions; }
            set
            {
                _dataRegions = value;
                OnPropertyChanged(nameof(DataRegions));
            }
        }
        public ObservableCollection<DBSalesWorkYear> DataMarkets
        {
            get { return _dataMarkets; }
            set
            {
                _dataMarkets = value;
                OnPropertyChanged(nameof(DataMarkets));
            }
        }
        public List<string> Tabs
        {
            get => _tabs;
            set
            {
                _tabs = value;
                OnPropertyChanged(nameof(Tabs));
            }
        }
        /// <summary>
        /// Filled by LoadRegions with the current user's regions only.
        /// </summary>
        public List<DBRegion> Regions
        {
            get { return _regions; }
            set
            {
                _regions = value;
                OnPropertyChanged(nameof(Regions));
            }
        }
        /// <summary>
        /// Reset to an empty list at the start of every refresh.
        /// </summary>
        public List<DBMarket> Markets
        {
            get { return _markets; }
            set
            {
                _markets = value;
                OnPropertyChanged(nameof(Markets));
            }
        }
        public Command<DBSalesWorkYear> ItemTapped { get; }
        SKColor ProspectColor;
        SKColor QuoteColor;
        /// <summary>
        /// Set in the constructor from the height class; 0 means no matching class.
        /// </summary>
        public int DynamicHeight
        {
            get => _dynamicHeight;
            set 
            {
                _dynamicHeight = value;
                OnPropertyChanged(nameof(DynamicHeight));
            }
        }
        public int DynamicWidth
        {
            get => _dynamicWidth;
            set
            {
                _dynamicWidth = value;
                OnPropertyChanged(nameof(DynamicWidth));
            }
        }
        #endregion

        /// <summary>
        /// Handles the segmented control: only a non-empty string selection counts, and SelectedTab
        /// is set before RefreshTab because RefreshTab returns early when no tab is selected.
        /// </summary>
        public void Segment_ItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender is Segmented segmented)
            {
                if (!String.IsNullOrEmpty(segmented.SelectedItem as string))
                {
                    SelectedTab = segmented.SelectedItem as string;
                    RefreshTab();
                }
            }
        }
    }
}
