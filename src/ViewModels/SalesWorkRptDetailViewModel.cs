/*
 * Backs a Shell detail page that lists stored sales-work records in two tabs, prospects and
 * quotes. Shell navigation sets the query properties, and setting ItemId parses the vendor, region
 * and market filters and loads the matching DBSalesWorkYear rows into two bound lists. The page's
 * segment control reports the chosen tab through Segment_ItemChanged, which switches the two
 * visibility flags so one list shows at a time. CloseCommand leaves the page.
 */
using CRM.Models;
using CRM.Services;

using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

namespace CRM.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    [QueryProperty(nameof(JsonCharts), nameof(JsonCharts))]
    [QueryProperty(nameof(CurrentTab), nameof(CurrentTab))]
    [QueryProperty(nameof(VendorId), nameof(VendorId))]
    [QueryProperty(nameof(RegionId), nameof(RegionId))]
    [QueryProperty(nameof(MarketId), nameof(MarketId))]
    public class SalesWorkRptDetailViewModel : BaseViewModel
    {
        public Command CloseCommand { get; }
        private string _currentTab;
        private int _vendorId = 0;
        private string _regionId;
        private string _marketId;

        public SalesWorkRptDetailViewModel()
        {
            CloseCommand = new Command(async () => ExecuteCloseCommand());
        }

        private async void ExecuteCloseCommand()
        {
            // With a single shell item, goes to the absolute route //ForecastMainSW rather than
            // popping one level back with "..".
            if (Shell.Current.Items.Count == 1)
            {
                await Shell.Current.GoToAsync("//ForecastMainSW");
            }
            else
            {
                await Shell.Current.GoToAsync("..");
            }
        }

        /// <summary>
        /// The vendor, region or market the sales-work report opens this detail with,
        /// "vendor,region,market" (the others empty).
        /// </summary>
        public string ItemId
        {
            set
            {
                // For example "12,R1," splits into "12", "R1" and "", giving vendor 12, region
                // "R1" and an empty market; "abc" gives vendor 0 and, through ElementAtOrDefault,
                // null region and market. Empty, null and zero each mean no filter in
                // FillDataList.
                var ids = value.Split(',');
                VendorId = int.TryParse(ids[0], out var vendor) ? vendor : 0;
                RegionId = ids.ElementAtOrDefault(1);
                MarketId = ids.ElementAtOrDefault(2);
                // The rows are loaded from the fields as they stand at this point. Setting
                // VendorId, RegionId or MarketId on its own only overwrites a field and does not
                // reload the lists.
                FillDataList();
            }
        }

        /// <summary>
        /// The charts the detail is opened from.
        /// </summary>
        public string JsonCharts { get; set; }

        public string CurrentTab
        {
            set
            {
                _currentTab = value;
            }
        }

        public int VendorId
        {
            set
            {
                _vendorId = value;
            }
        }

        public string RegionId
        {
            set
            {
                _regionId = value;
            }
        }

        public string MarketId
        {
            set
            {
                _marketId = value;
            }
        }

        private void FillDataList()
        {
            // These names must match the strings ShowSelectedTab compares against, or selecting a
            // tab changes nothing.
            Tabs = new List<string> {
            "PROSPECT",
            "QUOTE"
            };

            // The stored records of the vendor, region and market given (any where none is): the
            // qualified prospects (sales type 1) and the quotes (sales type 2).
            var rows = DBHelper.Database.Connection.Table<DBSalesWorkYear>().ToList()
                .Where(r => (_vendorId == 0 || r.VendorId == _vendorId) && (string.IsNullOrEmpty(_regionId) || r.RegionMegaId == _regionId) && (string.IsNullOrEmpty(_marketId) || r.MarketMegaId == _marketId)).ToList();
            // Rows whose sales type is neither 1 nor 2 pass the filter but land in neither list.
            SalesWorkProspects = rows.Where(r => r.SalesTypeId == 1).ToList();
            SalesWorkQuotes = rows.Where(r => r.SalesTypeId == 2).ToList();
        }

        private List<string> _tabs;
        public List<string> Tabs
        {
            get { return _tabs; }
            set { SetProperty(ref _tabs, value); }
        }

        public List<DBSalesWorkYear> _salesWorkProspects;
        public List<DBSalesWorkYear> SalesWorkProspects
        {
            get { return _salesWorkProspects; }
            set { SetProperty(ref _salesWorkProspects, value); }
        }

        public List<DBSalesWorkYear> _salesWorkQuotes;
        public List<DBSalesWorkYear> SalesWorkQuotes
        {
            get { return _salesWorkQuotes; }
            set { SetProperty(ref _salesWorkQuotes, value); }
        }

        /// <summary>
        /// Both flags start false, so neither list is visible until a tab is first selected.
        /// </summary>
        private bool _prospectVisible;
        public bool ProspectVisible
        {
            get { return _prospectVisible; }
            set { SetProperty(ref _prospectVisible, value); }
        }

        private bool _quoteVisible;
        public bool QuoteVisible
        {
            get { return _quoteVisible; }
            set { SetProperty(ref _quoteVisible, value); }
        }

        private string selectedTab;
        private readonly Command tabChangedCommand;

        /// <summary>
        /// A null selection, a non-string selection or an empty string is ignored, and the current
        /// visibility is kept.
        /// </summary>
        public void Segment_ItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            string s = null;
            if (e.SelectedItem != null)
                s = e.SelectedItem as string;

            if (string.IsNullOrEmpty(s) == false)
            {
                selectedTab = s;
                ShowSelectedTab();
            }
        }

        private void ShowSelectedTab()
        {
            // Exactly one flag is set true for a known tab name. Any other name leaves both flags
            // as they were.
            if (selectedTab != null)
            {
                if (selectedTab == "PROSPECT")
                {
                    ProspectVisible = true;
                    QuoteVisible = false;
                }

                if (selectedTab == "QUOTE")
                {
                    ProspectVisible = false;
                    QuoteVisible = true;
                }
            }
        }
    }
}
