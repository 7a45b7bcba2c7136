/*
 * Builds a sales report screen that charts each month's goal against its gross sales for clients,
 * vendors, regions and markets. The constructor runs a block on the main thread. That block
 * creates the chart objects, sizes the three chart views, fills the vendor, region and market pick
 * lists and reads the user's role from settings. LoadDataByRol picks the rows by role, using
 * itemId as the ID. The CreateChart methods then turn those rows into Microcharts entries, with a
 * goal bar and a sales bar for each month. The vendor, region and market builders narrow their
 * shared data fields in place to a picked name, so the full rows come back only when LoadDataByRol
 * reads them again.
 */
using CRM.Controls;
using CRM.Data;
using CRM.Effects;
using CRM.Extensions;
using CRM.Models;
using CRM.Repositories;
using CRM.Services;
using Microcharts;
using Microcharts.Forms;
using Plugin.Settings;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    [QueryProperty("ItemId", "ItemId")]
    public partial class SalesReportViewModel : BaseViewModel
    {
        #region PROPERTY

        /// <summary>
        /// Raw ItemId value. LoadDataByRol passes it to int.Parse on every use, so it must hold an
        /// integer before any load runs.
        /// </summary>
        private string itemId;
        /// <summary>
        /// Tab captions in a fixed order: index 0 is clients, 1 vendors, 2 regions and 3 markets.
        /// ShowTab needs all four entries, and the refreshByTab branch reads the first three.
        /// </summary>
        private List<string> _tabs;

        /// <summary>
        /// Chart objects. _multiBarChart holds the client chart, _multiBarChartAxis the market
        /// chart, and the Vendor and Region line charts hold those sections. The constructor sets
        /// all six through their properties, while the CreateChart methods replace four of them by
        /// writing the fields directly.
        /// </summary>
        MultiBarChart _multiBarChart;
        MultiBarChart _multiBarChartAxis;
        MultiBarLineChart _multiBarLineChartVendor;
        MultiBarLineChart _multiBarLineChartRegion;
        MultiBarLineChart _multiBarLineChartAxisVendor;
        MultiBarLineChart _multiBarLineChartAxisRegion;
        /// <summary>
        /// Rebuilt on every month row by the vendor and region builders, so only the one from the
        /// last row is kept.
        /// </summary>
        PieChart _pieChart;
        public ObservableCollection<DBWallet> _wallet;

        /// <summary>
        /// Runs ExecuteRefreshCommand, which reloads with both LoadDataByRol flags set.
        /// </summary>
        public Command RefreshCommand { get; }
        public Command FilterCommand { get; }

        /// <summary>
        /// Read from settings inside the constructor's main-thread block, and an empty string when
        /// the setting is missing. LoadDataByRol compares it with three role constants, and any
        /// other value loads no rows.
        /// </summary>
        string userRole;
        /// <summary>
        /// The three views are only sized here, and no reference to them is kept.
        /// </summary>
        public SalesReportViewModel(ChartView chartClientView, ChartView chartVendorView, ChartView chartRegionView)
        {
            // Runs through the main-thread dispatcher because it sets view sizes and bound
            // properties. The pick lists and userRole are filled inside it, so any load depends on
            // this block having run.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Set through the properties rather than the fields, so each assignment goes
                // through SetProperty.
                MultiBarChart = new MultiBarChart();
                MultiBarChartAxis = new MultiBarChart();
                MultiBarLineChartVendor = new MultiBarLineChart();
                MultiBarLineChartRegion = new MultiBarLineChart();
                MultiBarLineChartAxisVendor = new MultiBarLineChart();
                MultiBarLineChartAxisRegion = new MultiBarLineChart();

                // The sizes are computed first because the lines below read the backing fields
                // _dynamicHeight and _dynamicWidth, which hold 300 and 330 once these calls
                // return.
                SetDynamicHeight();
                SetDynamicWidth();

                chartClientView.HeightRequest = _dynamicHeight;
                chartClientView.WidthRequest = _dynamicWidth;

                chartVendorView.HeightRequest = _dynamicHeight;
                chartVendorView.WidthRequest = _dynamicWidth;

                chartRegionView.HeightRequest = _dynamicHeight;
                chartRegionView.WidthRequest = _dynamicWidth;

                // Pick lists used for name lookups in the chart builders. Each list drops rows
                // whose Name is null.
                LoadVendors();
                LoadRegions();
                LoadMarkets();

                // GetValueOrDefault returns string.Empty when no role has been stored.
                userRole = CrossSettings.Current.GetValueOrDefault(AppSettings.Context.RolID, string.Empty);
            });

            RefreshCommand = new Command(
            () => ExecuteRefreshCommand());
        }

        #endregion

        /// <summary>
        /// Both branches store 300, so the height is the same whatever App.ScreenHeight holds, zero
        /// and negative values included.
        /// </summary>
        void SetDynamicHeight()
        {
            if (App.ScreenHeight <= 0)
            {
                DynamicHeight = 300;
            }
            else
            {
                DynamicHeight = 300;
            }
        }
        /// <summary>
        /// Both branches store 330, so the width does not depend on App.ScreenWidth.
        /// </summary>
        void SetDynamicWidth()
        {
            if (App.ScreenWidth <= 0)
            {
                DynamicWidth = 330;
            }
            else
            {
                DynamicWidth = 330;
            }
        }

        /// <summary>
        /// Declared async void so the tab handler can start it without awaiting. The catch keeps a
        /// failure in ShowTab from escaping the handler and reports it through Crashes.TrackError.
        /// Such failures include a non-numeric itemId, an empty row set or a null tab.
        /// </summary>
        private async void RefreshTab()
        {
            try
            {
                await ShowTab();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async Task ShowTab()
        {
            // Waits for LoadData and the role's rows, read again whole, before charting, so the
            // chart methods read loaded data and a picked vendor or region is found in all of it.
            await LoadDataByRol(true, false);
            // selectedTab is already a string, so a null selectedTab makes ToString throw here,
            // and RefreshTab catches it. Exactly one flag ends true per matched caption. A caption
            // matching none of the four leaves visibility and charts as they were.
            if (selectedTab.ToString() == _tabs[0])
            {
                ClientVisible = true;
                VendorVisible = false;
                RegionVisible = false;
                MarketVisible = false;
                // For the VendorAccountant and SaleAccountant roles, LoadDataByRol has already
                // built this chart and shown three sections. This branch rebuilds the chart and
                // hides the other sections.
                CreateChartClient();
            }
            else if (selectedTab.ToString() == _tabs[1])
            {
                ClientVisible = false;
                VendorVisible = true;
                RegionVisible = false;
                MarketVisible = false;
                CreateChartVendor();
            }
            else if (selectedTab.ToString() == _tabs[2])
            {
                ClientVisible = false;
                VendorVisible = false;
                RegionVisible = true;
                MarketVisible = false;
                CreateChartRegion();
            }
            else if (selectedTab.ToString() == _tabs[3])
            {
                ClientVisible = false;
                VendorVisible = false;
                RegionVisible = false;
                MarketVisible = true;
                // The market chart is built only here. LoadDataByRol never draws it, not even on a
                // refresh.
                CreateChartMarket();
            }
        }

        /// <summary>
        /// Loads the yearly client, vendor and region rows for the signed-in role and fills names,
        /// last-sync texts and charts. itemId must parse as an int; with no rows the name and
        /// last-sync texts stay empty. refresh reloads local data first; refreshByTab redraws only
        /// the chart of the selected tab, for the Accountant role only.
        /// </summary>
        private async Task LoadDataByRol(bool refresh, bool refreshByTab)
        {
            // Awaited before the role reads, so the repository reads below see what LoadData has
            // loaded.
            if (refresh)
            {
                await LoadData();
            }
            // In the Accountant block, itemId is passed as the distributor ID, and every row for
            // it is read with no per-vendor or per-region filter.
            if (userRole == AppSettings.UserRoles.Accountant)
            {
                var user = itemId;
                // int.Parse throws on a null or non-numeric itemId. The exception leaves this
                // method and reaches the catch in RefreshTab or ExecuteRefreshCommand.
                DataClients = new ObservableCollection<DBSalesYearClient>(YearSalesClientDO.SharedInstance.GetAllDBSaleYearClientByDistributorID(int.Parse(user)));
                DataVendors = new ObservableCollection<DBSalesYearVendor>(YearSalesVendorDO.SharedInstance.GetAllDBSaleYearVendorByDistributorID(int.Parse(user)));
                DataRegions = new ObservableCollection<DBSalesYearRegion>(YearSalesRegionDO.SharedInstance.GetAllDBSaleYearRegionByDistributorID(int.Parse(user)));
                WalletName = _dataClients.FirstOrDefault()?.Name;
                // The sync texts change here only on a full refresh. The format hh:mm:ss tt uses a
                // 12-hour clock with the culture's AM/PM designator, so a 14:05 sync reads 02:05
                // followed by the PM designator.
                if (refresh)
                {

                    LastSyncClient = _dataClients.FirstOrDefault()?.LastSync.ToString("dd/MM/yyyy hh:mm:ss tt");
                    LastSyncVendor = _dataVendors.FirstOrDefault()?.LastSync.ToString("dd/MM/yyyy hh:mm:ss tt");
                    LastSyncRegion = _dataRegions.FirstOrDefault()?.LastSync.ToString("dd/MM/yyyy hh:mm:ss tt");
                }
                // Only the Accountant block redraws by tab, and only for the first three tabs, so
                // the market chart is not redrawn here. With a null selectedTab nothing is drawn.
                if (refreshByTab)
                {
                    if (selectedTab != null)
                    {
                        if (selectedTab == _tabs[0])
                        {
                            CreateChartClient();
                        }
                        else if (selectedTab == _tabs[1])
                        {
                            CreateChartVendor();
                        }
                        else if (selectedTab == _tabs[2])
                        {
                            CreateChartRegion();
                        }
                    }
                }
            }
            // In the VendorAccountant block, itemId goes to the ByVendorID reads and is matched
            // against VendorAssignerID below. Unlike the Accountant block, this block ignores both
            // flags and always sets the sync texts and builds three charts.
            if (userRole == AppSettings.UserRoles.VendorAccountant)
            {
                var user = itemId;
                DataClients = new ObservableCollection<DBSalesYearClient>(YearSalesClientDO.SharedInstance.GetAllDBSaleYearClientByVendorID(int.Parse(user)));
                DataVendors = new ObservableCollection<DBSalesYearVendor>(YearSalesVendorDO.SharedInstance.GetAllDBSaleYearVendorByVendorID(int.Parse(user)));
                DataRegions = new ObservableCollection<DBSalesYearRegion>(YearSalesRegionDO.SharedInstance.GetAllDBSaleYearRegionByVendorID(int.Parse(user)));
                // A row must exist for this ID, because Name is read from FirstOrDefault without a
                // null check. An empty result throws here.
                var massigner = Data.MsVendorAssignerDO.SharedInstance.Get(int.Parse(user)).FirstOrDefault();
                WalletName = massigner.Name;
                LastSyncClient = _dataClients.FirstOrDefault()?.LastSync.ToString("dd/MM/yyyy hh:mm:ss tt");
                // The vendor and region sync texts come from the first row whose VendorAssignerID
                // equals the parsed ID, and are null when none matches. The client text takes the
                // first client row without a filter.
                LastSyncVendor = _dataVendors.Where(X => X.VendorAssignerID == int.Parse(user)).FirstOrDefault()?.LastSync.ToString("dd/MM/yyyy hh:mm:ss tt");
                LastSyncRegion = _dataRegions.Where(X => X.VendorAssignerID == int.Parse(user)).FirstOrDefault()?.LastSync.ToString("dd/MM/yyyy hh:mm:ss tt");
                // All three sections are shown and charted at once for this role. When called from
                // ShowTab, the visibility is then cut back to the selected tab.
                ClientVisible = true;
                VendorVisible = true;
                RegionVisible = true;
                CreateChartClient();
                CreateChartVendor();
                CreateChartRegion();
            }
            // For a SaleAccountant, itemId is a user ID. The wallet name is that user's.
            if (userRole == AppSettings.UserRoles.SaleAccountant)
            {
                var user = itemId;
                DataClients = new ObservableCollection<DBSalesYearClient>(YearSalesClientDO.SharedInstance.GetAllDBSaleYearClientByUserID(int.Parse(user)));
                DataVendors = new ObservableCollection<DBSalesYearVendor>(YearSalesVendorDO.SharedInstance.GetAllDBSaleYearVendorByUserID(int.Parse(user)));
                DataRegions = new ObservableCollection<DBSalesYearRegion>(YearSalesRegionDO.SharedInstance.GetAllDBSaleYearRegionByUserID(int.Parse(user)));
                // The same integer is looked up in MsVendorAssignerDO as in the VendorAccountant
                // block, so the same matching row is required.
                var massigner = Data.MsVendorAssignerDO.SharedInstance.Get(int.Parse(user)).FirstOrDefault();
                WalletName = massigner.Name;
                LastSyncClient = _dataClients.FirstOrDefault()?.LastSync.ToString("dd/MM/yyyy hh:mm:ss tt");
                // Filters on UserID rather than VendorAssignerID, while the client text again
                // takes the first row.
                LastSyncVendor = _dataVendors.Where(X => X.UserID == int.Parse(user)).FirstOrDefault()?.LastSync.ToString("dd/MM/yyyy hh:mm:ss tt");
                LastSyncRegion = _dataRegions.Where(X => X.UserID == int.Parse(user)).FirstOrDefault()?.LastSync.ToString("dd/MM/yyyy hh:mm:ss tt");
                ClientVisible = true;
                VendorVisible = true;
                RegionVisible = true;
                CreateChartClient();
                CreateChartVendor();
                CreateChartRegion();
            }
        }

        /// <summary>
        /// Builds the vendor bar-line chart. It uses the vendor picked in
        /// VendorName, or the vendor of the first loaded row when none is picked.
        /// </summary>
        private void CreateChartVendor()
        {
            // entries alternates goal and sales bars, two per month, so three months give six
            // entries in goal, sales, goal, sales order.
            var entries = new List<MultiBarChartEntry>();
            var entriesLine = new List<LineEntry>();
            // A pick narrows the data only when its name is in _vendors and _dataVendors is
            // loaded. A name not found in _vendors leaves the titles and data untouched, and the
            // loop below then charts the first row's vendor.
            if (_vendorName != null)
            {
                if (_vendors != null)
                {
                    // Matched by exact name. With duplicate names, the first vendor in the
                    // name-sorted list is used.
                    var vendor = _vendors.Where(x => x.Name == _vendorName).FirstOrDefault();
                    if (vendor != null)
                    {
                        if (_dataVendors != null)
                        {
                            // The loaded rows must contain the picked vendor, because
                            // FirstOrDefault is dereferenced directly. The year comes from that
                            // row's LastSync.
                            SubTitleVendor = $"{GlobalSetting.Instance.DistributorAlias.FirstToUpper()} sale in {_dataVendors.Where(x => x.VendorID == vendor.ID).FirstOrDefault().LastSync.Year} by {_vendorName}";
                            GoalSaleTitleVendor = $" Sale Goal in {_dataVendors.Where(x => x.VendorID == vendor.ID).FirstOrDefault().LastSync.Year} in {_vendorName}";
                            // Replaces the shared field with only this vendor's rows. Any later
                            // draw on the same loaded set sees just this vendor until
                            // LoadDataByRol reads the rows again.
                            _dataVendors = new ObservableCollection<DBSalesYearVendor>(_dataVendors.Where(x => x.VendorID == vendor.ID));
                        }
                    }
                }
            }
            else
            {
                // With nothing picked, the titles use the first row's vendor. _dataVendors must
                // hold at least one row, or FirstOrDefault yields null and reading LastSync
                // throws.
                SubTitleVendor = $"{GlobalSetting.Instance.DistributorAlias.FirstToUpper()} sale in {_dataVendors.Where(x => x.VendorID == _dataVendors.FirstOrDefault().VendorID).FirstOrDefault().LastSync.Year} by {_dataVendors.Where(x => x.VendorID == _dataVendors.FirstOrDefault().VendorID).FirstOrDefault().VendorName}";
                GoalSaleTitleVendor = $"Sale Goal in {_dataVendors.Where(x => x.VendorID == _dataVendors.FirstOrDefault().VendorID).FirstOrDefault().LastSync.Year} in {_dataVendors.Where(x => x.VendorID == _dataVendors.FirstOrDefault().VendorID).FirstOrDefault().VendorName}";
            }
            int count = 0;
            decimal total = 0;
            // Deferred query over the field. The first row's VendorID selects the months, and
            // after narrowing that is the picked vendor. data.Count() below runs the whole query
            // again on every pass.
            var data = _dataVendors.Where(x => x.VendorID == _dataVendors.FirstOrDefault().VendorID);
            foreach (var month in data)
            {
                ++count;
                // Colors are reassigned on every row here, while CreateChartClient sets them once
                // before its loop.
                SalesColor = AppSettings.Colors.ChartSalesColor;
                GoalColor = AppSettings.Colors.ChartGoalColor;
                // Only the goal bar carries a label, the row's LastSync month abbreviation plus a
                // dash, such as "Mar-". The amounts are cast from decimal to float, so values
                // beyond about seven significant digits are rounded.
                var entrygoal = new MultiBarChartEntry() { Label = $"{month.LastSync.ToString("MMM")}-", TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{ GlobalSetting.Instance.CurrencySymbol}{string.Format("{0:N2}", month.Goal)}", Value = (float)month.Goal, Color = GoalColor };
                var entrysales = new MultiBarChartEntry() { TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{GlobalSetting.Instance.CurrencySymbol} {string.Format("{0:N2}", month.Gross)}", Value = (float)month.Gross, Color = SalesColor };
                var entryLine = new LineEntry() { TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{GlobalSetting.Instance.CurrencySymbol} {string.Format("{0:N2}", month.Gross)}", Value = (float)month.Gross, Color = SKColor.Parse(SharedEffects.ColorAccent) };
                entries.Add(entrygoal);
                entries.Add(entrysales);
                // Running gross total, e.g. 100 + 200 + 150 + 50 = 500.
                total = total + month.Gross;
                // A new PieChart is stored through the setter-only PieChart property on every row,
                // so the one from the last row is kept.
                PieChart = new PieChart
                {
                    BackgroundColor = SKColor.Parse(SharedEffects.ColorPrimary),
                    ValueLabelOrientation = Orientation.Horizontal,
                    Entries = entries,
                };
                // The charts are built at the last month row, with every month's pair.
                if (count == data.Count())
                {
                    // N2 formats the total with two decimals and group separators, so 1234.5 shows
                    // as 1,234.50 under an en-US culture. WithAlpha(191) draws the point at 191 of
                    // 255 alpha, about three quarters opacity.
                    var entryTotal = new LineEntry() { Label = $"TOTAL - {GlobalSetting.Instance.CurrencySymbol}{string.Format("{0:N2}", total)}", TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{GlobalSetting.Instance.CurrencySymbol}{string.Format("{0:N2}", total)}", Value = (float)total, Color = SKColor.Parse(SharedEffects.ColorAccent).WithAlpha(191) };
                    // The line series holds two points: the last month's gross and the total.
                    entriesLine = new List<LineEntry>()
                    {entryLine,entryTotal};
                    // Assigned to the field, which skips the MultiBarLineChartVendor setter and
                    // its SetProperty call. MaxValue is the largest of the per-month larger
                    // values: rows (goal 100, gross 120) and (goal 150, gross 90) give 150.
                    // MaxValueLine is the top monthly gross, 120.
                    _multiBarLineChartVendor = new MultiBarLineChart
                    { Title = $"{GlobalSetting.Instance.DistributorAlias.FirstToUpper()} sale in {_dataVendors.Where(x => x.VendorID == _dataVendors.FirstOrDefault().VendorID).FirstOrDefault().LastSync.Year} of {_dataVendors.Where(x => x.VendorID == _dataVendors.FirstOrDefault().VendorID).FirstOrDefault().VendorName}",
                        LabelTextSizeLine = 30,
                        LabelTextSize = 30,
                        MaxValue = (float)_dataVendors.Where(x => x.VendorID == _dataVendors.FirstOrDefault().VendorID).Max(x => x.Goal > x.Gross ? x.Goal : x.Gross),
                        MaxValueLine = (float)_dataVendors.Where(x => x.VendorID == _dataVendors.FirstOrDefault().VendorID).OrderByDescending(x => x.Gross).FirstOrDefault().Gross,
                        Entries = entries,
                        BackgroundColor = SKColor.Parse(SharedEffects.ColorPrimary),
                        SeriesLine = new List<Microcharts.Series>() { new Microcharts.Series(entriesLine) { LineSize = 4, LineMode = LineMode.Straight } }
                    };
                }
            }
            CreateMultiBarChart();
        }

        /// <summary>
        /// Same steps as CreateChartVendor, applied to regions. A picked RegionName narrows
        /// _dataRegions in place, and the charts are built at the last row.
        /// </summary>
        private void CreateChartRegion()
        {
            // Builds the same goal and sales pairs as the vendor chart. A picked name not found in
            // _regions leaves the data whole and charts the first row's region.
            var entries = new List<MultiBarChartEntry>();
            var entriesLine = new List<LineEntry>();
            if (_regionName != null)
            {
                if (_regions != null)
                {
                    // Exact name match, and duplicates resolve to the first region in repository
                    // order.
                    var region = _regions.Where(x => x.Name == _regionName).FirstOrDefault();
                    if (region != null)
                    {
                        if (_dataRegions != null)
                        {
                            // The loaded rows must hold the picked region, because FirstOrDefault
                            // is dereferenced directly.
                            SubTitleRegion = $"{GlobalSetting.Instance.DistributorAlias.FirstToUpper()} sale in {_dataRegions.Where(x => x.RegionID == region.ID).FirstOrDefault().LastSync.Year} in {_regionName}";
                            GoalSaleTitleRegion = $" Sale Goal in {_dataRegions.Where(x => x.RegionID == region.ID).FirstOrDefault().LastSync.Year} in {_regionName}";
                            // Narrows the shared region rows in place until the next
                            // LoadDataByRol.
                            _dataRegions = new ObservableCollection<DBSalesYearRegion>(_dataRegions.Where(x => x.RegionID == region.ID));
                        }
                    }
                }
            }
            else
            {
                // With no pick, at least one region row must exist, or reading LastSync on a null
                // row throws.
                SubTitleRegion = $"{GlobalSetting.Instance.DistributorAlias.FirstToUpper()} sale in {_dataRegions.Where(x => x.RegionID == _dataRegions.FirstOrDefault().RegionID).FirstOrDefault().LastSync.Year} in {_dataRegions.Where(x => x.RegionID == _dataRegions.FirstOrDefault().RegionID).FirstOrDefault().RegionName}";
                GoalSaleTitleRegion = $"Sale Goal in {_dataRegions.Where(x => x.RegionID == _dataRegions.FirstOrDefault().RegionID).FirstOrDefault().LastSync.Year} in {_dataRegions.Where(x => x.RegionID == _dataRegions.FirstOrDefault().RegionID).FirstOrDefault().RegionName}";
            }
            int count = 0;
            decimal total = 0;
            // Deferred query keyed on the first row's RegionID, which runs again each time
            // data.Count() is called in the loop.
            var data = _dataRegions.Where(x => x.RegionID == _dataRegions.FirstOrDefault().RegionID);
            foreach (var month in data)
            {
                ++count;
                SalesColor = AppSettings.Colors.ChartSalesColor;
                GoalColor = AppSettings.Colors.ChartGoalColor;
                var entrygoal = new MultiBarChartEntry() { Label = $"{month.LastSync.ToString("MMM")}-", TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{GlobalSetting.Instance.CurrencySymbol}{string.Format("{0:N2}", month.Goal)}", Value = (float)month.Goal, Color = GoalColor };
                var entrysales = new MultiBarChartEntry() { TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{GlobalSetting.Instance.CurrencySymbol} {string.Format("{0:N2}", month.Gross)}", Value = (float)month.Gross, Color = SalesColor };
                var entryLine = new LineEntry() { TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{GlobalSetting.Instance.CurrencySymbol} {string.Format("{0:N2}", month.Gross)}", Value = (float)month.Gross, Color = SKColor.Parse(SharedEffects.ColorAccent) };
                entries.Add(entrygoal);
                entries.Add(entrysales);
                total = total + month.Gross;
                // Replaced on every row, just as in the vendor chart.
                PieChart = new PieChart
                {
                    BackgroundColor = SKColor.Parse(SharedEffects.ColorPrimary),
                    ValueLabelOrientation = Orientation.Horizontal,
                    Entries = entries,
                };
                if (count == data.Count())
                {
                    // Total of the months' gross, shown as the second point of the line series.
                    var entryTotal = new LineEntry() { Label = $"TOTAL - {GlobalSetting.Instance.CurrencySymbol}{string.Format("{0:N2}", total)}", TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{GlobalSetting.Instance.CurrencySymbol}{string.Format("{0:N2}", total)}", Value = (float)total, Color = SKColor.Parse(SharedEffects.ColorAccent).WithAlpha(191) };
                    entriesLine = new List<LineEntry>()
                    {entryLine,entryTotal};
                    // Written to the field directly, bypassing SetProperty. The maximum values are
                    // computed the same way as for vendors, over this region's months.
                    _multiBarLineChartRegion = new MultiBarLineChart
                    {
                        Title = $"{GlobalSetting.Instance.DistributorAlias.FirstToUpper()} sale in {_dataRegions.Where(x => x.RegionID == _dataRegions.FirstOrDefault().RegionID).FirstOrDefault().LastSync.Year} of {_dataRegions.Where(x => x.RegionID == _dataRegions.FirstOrDefault().RegionID).FirstOrDefault().RegionName}",
                        LabelTextSizeLine = 30,
                        LabelTextSize = 30,
                        MaxValue = (float)_dataRegions.Where(x => x.RegionID == _dataRegions.FirstOrDefault().RegionID).Max(x => x.Goal > x.Gross ? x.Goal : x.Gross),
                        MaxValueLine = (float)_dataRegions.Where(x => x.RegionID == _dataRegions.FirstOrDefault().RegionID).OrderByDescending(x => x.Gross).FirstOrDefault().Gross,
                        Entries = entries,
                        BackgroundColor = SKColor.Parse(SharedEffects.ColorPrimary),
                        SeriesLine = new List<Microcharts.Series>() { new Microcharts.Series(entriesLine) { LineSize = 4, LineMode = LineMode.Straight } }
                    };
                }
            }
            CreateMultiBarChart();
        }

        /// <summary>
        /// Builds the market multi-bar chart into _multiBarChartAxis, with no line series and no
        /// pie chart, from the market rows LoadData reads.
        /// </summary>
        private void CreateChartMarket()
        {
            var entries = new List<MultiBarChartEntry>();
            var entriesLine = new List<LineEntry>();
            // Same pick-and-narrow steps as for vendors, using _markets and _dataMarkets. With no
            // pick, _dataMarkets must be loaded with at least one row.
            if (_marketName != null)
            {
                if (_markets != null)
                {
                    var market = _markets.Where(x => x.Name == _marketName).FirstOrDefault();
                    if (market != null)
                    {
                        if (_dataMarkets != null)
                        {
                            SubTitleMarket = $"{GlobalSetting.Instance.DistributorAlias.FirstToUpper()} sale in {_dataMarkets.Where(x => x.MarketID == market.ID).FirstOrDefault().LastSync.Year} in {_marketName}";
                            GoalSaleTitleMarket = $" Sale Goal in {_dataMarkets.Where(x => x.MarketID == market.ID).FirstOrDefault().LastSync.Year} in {_marketName}";
                            // Narrows the shared market rows in place, and LoadDataByRol does not
                            // reload them.
                            _dataMarkets = new ObservableCollection<DBSalesYearMarket>(_dataMarkets.Where(x => x.MarketID == market.ID));
                        }
                    }
                }
            }
            else
            {
                SubTitleMarket = $"{GlobalSetting.Instance.DistributorAlias.FirstToUpper()} sale in {_dataMarkets.Where(x => x.MarketID == _dataMarkets.FirstOrDefault().MarketID).FirstOrDefault().LastSync.Year} in {_dataMarkets.Where(x => x.MarketID == _dataMarkets.FirstOrDefault().MarketID).FirstOrDefault().MarketName}";
                GoalSaleTitleMarket = $"Sale Goal in {_dataMarkets.Where(x => x.MarketID == _dataMarkets.FirstOrDefault().MarketID).FirstOrDefault().LastSync.Year} in {_dataMarkets.Where(x => x.MarketID == _dataMarkets.FirstOrDefault().MarketID).FirstOrDefault().MarketName}";
            }
            int count = 0;
            decimal total = 0;
            // Deferred query keyed on the first row's MarketID.
            var data = _dataMarkets.Where(x => x.MarketID == _dataMarkets.FirstOrDefault().MarketID);
            foreach (var month in data)
            {
                ++count;
                SalesColor = AppSettings.Colors.ChartSalesColor;
                GoalColor = AppSettings.Colors.ChartGoalColor;
                // Each month adds a labelled goal bar and an unlabelled sales bar, with no line
                // point and no pie chart.
                var entrygoal = new MultiBarChartEntry() { Label = $"{month.LastSync.ToString("MMM")}-", TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{GlobalSetting.Instance.CurrencySymbol}{string.Format("{0:N2}", month.Goal)}", Value = (float)month.Goal, Color = GoalColor };
                var entrysales = new MultiBarChartEntry() { TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{GlobalSetting.Instance.CurrencySymbol} {string.Format("{0:N2}", month.Gross)}", Value = (float)month.Gross, Color = SalesColor };
                entries.Add(entrygoal);
                entries.Add(entrysales);
                total = total + month.Gross;
                // The chart is built at the last row, with every month's pair.
                if (count == data.Count())
                {

                    // Stored in the field behind MultiBarChartAxis without SetProperty. MaxValue
                    // is the largest goal-or-gross value over the market's months.
                    _multiBarChartAxis = new MultiBarChart
                    {
                        LabelTextSize = 30,
                        MaxValue = (float)_dataMarkets.Where(x => x.MarketID == _dataMarkets.FirstOrDefault().MarketID).Max(x => x.Goal > x.Gross ? x.Goal : x.Gross),
                        Entries = entries,
                        BackgroundColor = SKColor.Parse(SharedEffects.ColorPrimary)
                    };

                }
            }
            CreateMultiBarChart();
        }
        /// <summary>
        /// show multibar chart
        /// </summary>
        private void CreateChartClient()
        {
            // Charts every client row in collection order, with no ID filter or name pick. An
            // empty _dataClients builds no chart and leaves _multiBarChart as it was.
            var entries = new List<MultiBarChartEntry>();
            int count = 0;
            SalesColor = AppSettings.Colors.ChartSalesColor;
            GoalColor = AppSettings.Colors.ChartGoalColor;
            foreach (var month in _dataClients)
            {
                ++count;
                // The goal text passes Goal through ToString and decimal.Parse before N2
                // formatting. The goal bar label is the bare month abbreviation, without the dash
                // the other charts add.
                var entrygoal = new MultiBarChartEntry() { Label = month.LastSync.ToString("MMM"), TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{GlobalSetting.Instance.CurrencySymbol}{string.Format("{0:N2}", decimal.Parse(month.Goal.ToString()))}", Value = (float)month.Goal, Color = GoalColor };
                var entrysales = new MultiBarChartEntry() { TextColor = SKColor.Parse(SharedEffects.ColorAccent), ValueLabel = $"{GlobalSetting.Instance.CurrencySymbol} {string.Format("{0:N2}", month.Gross)}", Value = (float)month.Gross, Color = SalesColor };
                entries.Add(entrygoal);
                entries.Add(entrysales);
                // Count is the collection property, so the chart is built once, on the last row,
                // from all the pairs.
                if (count == _dataClients.Count)
                {
                    _multiBarChart = new MultiBarChart
                    {
                        LabelTextSize = 30,
                        MaxValue = (float)_dataClients.Max(x => x.Goal > x.Gross ? x.Goal : x.Gross),
                        Entries = entries,
                        BackgroundColor = SKColor.Parse(SharedEffects.ColorPrimary)
                    };
                }
            }
            CreateMultiBarChart();
        }


        #region COMMAND METHOD                        
        /// <summary>
        /// IsBusy keeps a second tap from starting an overlapping refresh until loading ends.
        /// </summary>
        private async void ExecuteRefreshCommand()
        {
            // A tap while a refresh is running returns at once and does nothing.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // Both flags are set: reload the local data, then redraw the selected tab for the
                // Accountant role. The other roles redraw three charts anyway.
                await LoadDataByRol(true, true);
                // finally clears the flag as well, so IsBusy ends false both on success and after
                // a caught failure.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Failures such as a non-numeric itemId are reported here instead of escaping the
                // async void method.
                Crashes.TrackError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion


        #region PROPERTIES

        List<int> _years;
        public List<int> Years
        {
            set => _years = value;
        }

        int _selectedYear;
        public int SelectedYear
        {
            set => _selectedYear = value;
        }
        /// <summary>
        /// Reads all markets through Search(null), keeps those with a Name in repository order, and
        /// notifies through the Markets setter.
        /// </summary>
        void LoadMarkets()
        {
            Markets = new DBMarketRepository().Search(null).Where(x => x.Name != null).ToList();
        }        

        public ObservableCollection<DBWallet> Wallet
        {
            set => _wallet = value;
        }
        public MultiBarChart MultiBarChart
        {
            get => _multiBarChart;
            set => SetProperty(ref _multiBarChart, value);
        }

        public MultiBarChart MultiBarChartAxis
        {
            get => _multiBarChartAxis;
            set => SetProperty(ref _multiBarChartAxis, value);
        }

        public MultiBarLineChart MultiBarLineChartVendor
        {
            get => _multiBarLineChartVendor;
            set => SetProperty(ref _multiBarLineChartVendor, value);
        }

        public MultiBarLineChart MultiBarLineChartRegion
        {
            get => _multiBarLineChartRegion;
            set => SetProperty(ref _multiBarLineChartRegion, value);
        }

        public MultiBarLineChart MultiBarLineChartAxisVendor
        {
            set => _multiBarLineChartAxisVendor = value;
        }

        public MultiBarLineChart MultiBarLineChartAxisRegion
        {
            set => _multiBarLineChartAxisRegion = value;
        }

        public PieChart PieChart
        {
            set => _pieChart = value;
        }

        /// <summary>
        /// Shell navigation sets this from the ItemId query parameter named in the class's
        /// QueryProperty attribute. The raw string is kept and parsed on each load.
        /// </summary>
        public string ItemId
        {
            set
            {
                itemId = value;
            }
        }
        /// <summary>
        /// Sorted by Name, unlike regions and markets, so duplicate names resolve to the first one
        /// alphabetically in CreateChartVendor.
        /// </summary>
        void LoadVendors()
        {
            Vendors = new DBVendorRepository().Search(null).Where(X => X.Name != null).OrderBy(x => x.Name).ToList();
        }
        /// <summary>
        /// Regions keep repository order, and rows with a null Name are dropped.
        /// </summary>
        void LoadRegions()
        {
            Regions = new DBRegionRepository().Search(null).Where(X => X.Name != null).ToList();
        }
        List<DBVendor> _vendors;
        public List<DBVendor> Vendors
        {
            get => _vendors;
            set => SetProperty(ref _vendors, value);
        }

        /// <summary>
        /// Null until a vendor is picked. The setter triggers no redraw, so a pick takes effect at
        /// the next CreateChartVendor.
        /// </summary>
        string _vendorName;
        public string VendorName
        {
            set => _vendorName = value;
        }

        /// <summary>
        /// As with _vendorName, a pick is only read at the next CreateChartRegion.
        /// </summary>
        string _regionName;
        public string RegionName
        {
            set => _regionName = value;
        }

        /// <summary>
        /// Read only by CreateChartMarket, and null means the first market row is charted.
        /// </summary>
        string _marketName;
        public string MarketName
        {
            set => _marketName = value;
        }

        /// <summary>
        /// Set only in LoadDataByRol, and null when there are no client rows.
        /// </summary>
        string _lastSyncClient;
        public string LastSyncClient
        {
            get => _lastSyncClient;
            set => SetProperty(ref _lastSyncClient, value);
        }

        string _lastSyncVendor;
        public string LastSyncVendor
        {
            get => _lastSyncVendor;
            set => SetProperty(ref _lastSyncVendor, value);
        }

        string _lastSyncRegion;
        public string LastSyncRegion
        {
            get => _lastSyncRegion;
            set => SetProperty(ref _lastSyncRegion, value);
        }

        string _lastSyncMarket;
        public string LastSyncMarket
        {
            set => _lastSyncMarket = value;
        }

        string _subTitleClient;
        public string SubTitleClient
        {
            set => _subTitleClient = value;
        }

        /// <summary>
        /// Set only by CreateChartVendor, from either the picked name or the first row's
        /// VendorName.
        /// </summary>
        string _subTitleVendor;
        public string SubTitleVendor
        {
            get => _subTitleVendor;
            set => SetProperty(ref _subTitleVendor, value);
        }

        string _subTitleRegion;
        public string SubTitleRegion
        {
            get => _subTitleRegion;
            set => SetProperty(ref _subTitleRegion, value);
        }

        string _subTitleMarket;
        public string SubTitleMarket
        {
            get => _subTitleMarket;
            set => SetProperty(ref _subTitleMarket, value);
        }

        string _goalSaleTitleClient;
        public string GoalSaleTitleClient
        {
            set => _goalSaleTitleClient = value;
        }

        string _goalSaleTitleVendor;
        public string GoalSaleTitleVendor
        {
            get => _goalSaleTitleVendor;
            set => SetProperty(ref _goalSaleTitleVendor, value);
        }

        string _goalSaleTitleRegion;
        public string GoalSaleTitleRegion
        {
            get => _goalSaleTitleRegion;
            set => SetProperty(ref _goalSaleTitleRegion, value);
        }

        string _goalSaleTitleMarket;
        public string GoalSaleTitleMarket
        {
            get => _goalSaleTitleMarket;
            set => SetProperty(ref _goalSaleTitleMarket, value);
        }
        /// <summary>
        /// ShowTab sets the four flags together so one section shows, while the two assigner roles
        /// set the first three true in LoadDataByRol.
        /// </summary>
        bool _clientVisible;
        public bool ClientVisible
        {
            get => _clientVisible;
            set => SetProperty(ref _clientVisible, value);
        }

        bool _vendorVisible;
        public bool VendorVisible
        {
            get => _vendorVisible;
            set => SetProperty(ref _vendorVisible, value);
        }

        bool _regionVisible;
        public bool RegionVisible
        {
            get => _regionVisible;
            set => SetProperty(ref _regionVisible, value);
        }

        bool _marketVisible;
        public bool MarketVisible
        {
            get => _marketVisible;
            set => SetProperty(ref _marketVisible, value);
        }

        /// <summary>
        /// Setter only: the loaders and chart builders use the backing field, and setting a new
        /// collection redraws nothing.
        /// </summary>
        ObservableCollection<DBSalesYearClient> _dataClients;
        public ObservableCollection<DBSalesYearClient> DataClients
        {
            set => _dataClients = value;
        }

        /// <summary>
        /// CreateChartVendor may narrow this to one vendor, and LoadDataByRol replaces it with the
        /// full set.
        /// </summary>
        ObservableCollection<DBSalesYearVendor> _dataVendors;
        public ObservableCollection<DBSalesYearVendor> DataVendors
        {
            set => _dataVendors = value;
        }

        /// <summary>
        /// CreateChartRegion may narrow this to one region, and LoadDataByRol replaces it with the
        /// full set.
        /// </summary>
        ObservableCollection<DBSalesYearRegion> _dataRegions;
        public ObservableCollection<DBSalesYearRegion> DataRegions
        {
            set => _dataRegions = value;
        }

        /// <summary>
        /// Read only by CreateChartMarket, and LoadDataByRol leaves it untouched.
        /// </summary>
        ObservableCollection<DBSalesYearMarket> _dataMarkets;
        public ObservableCollection<DBSalesYearMarket> DataMarkets
        {
            set => _dataMarkets = value;
        }

        DBSalesYearVendor DataVendor;
        /// <summary>
        /// ShowTab and LoadDataByRol index _tabs directly, so Tabs must be set before the first tab
        /// change.
        /// </summary>
        public List<string> Tabs
        {
            get => _tabs;
            set => SetProperty(ref _tabs, value);
        }
        List<DBRegion> _regions;
        public List<DBRegion> Regions
        {
            get => _regions;
            set => SetProperty(ref _regions, value);
        }
        List<DBMarket> _markets;
        public List<DBMarket> Markets
        {
            get => _markets;
            set => SetProperty(ref _markets, value);
        }
        /// <summary>
        /// Caption of the current tab, compared by string equality with the _tabs entries.
        /// </summary>
        string selectedTab;
        /// <summary>
        /// select tab to handle
        /// </summary>
        public void Segment_ItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // SelectedItem?.ToString() yields null when nothing is selected.
            selectedTab = e.SelectedItem?.ToString();
            // RefreshTab is not awaited, so the handler returns before the reload and redraw
            // finish, and this path does not check IsBusy.
            RefreshTab();
        }


        /// <summary>
        /// Stays 300 after SetDynamicHeight, and the constructor copies the backing field into each
        /// view's HeightRequest.
        /// </summary>
        int _dynamicHeight;
        public int DynamicHeight
        {
            get => _dynamicHeight;
            set => SetProperty(ref _dynamicHeight, value);
        }

        /// <summary>
        /// Stays 330 after SetDynamicWidth and is copied into each view's WidthRequest.
        /// </summary>
        int _dynamicWidth;
        public int DynamicWidth
        {
            get => _dynamicWidth;
            set => SetProperty(ref _dynamicWidth, value);
        }

        /// <summary>
        /// Bar colors taken from AppSettings.Colors before the entries are built. They are plain
        /// fields with no change notification.
        /// </summary>
        SKColor SalesColor;
        SKColor GoalColor;

        #endregion
    }
}
