/*
 * Holds one wallet row for a report detail page. The four query properties only store their
 * values; LoadData then fetches the rows for the stored region and market and keeps the one that
 * matches the stored item and tab. CloseCommand goes back one page.
 */
using System;
using Xamarin.Forms;
using CRM.Models;
using System.Linq;

namespace CRM.ViewModels
{
    /// <summary>
    /// All four values arrive as query parameters; the page loads the row once it appears, when
    /// all of them are set.
    /// </summary>
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    [QueryProperty(nameof(CurrentTab), nameof(CurrentTab))]
    [QueryProperty(nameof(RegionId), nameof(RegionId))]
    [QueryProperty(nameof(MarketId), nameof(MarketId))]
    public class WalletDetailReportViewModel : BaseViewModel
    {
        private int _itemId;
        private string _currentTab;
        private int _regionId;
        private int _marketId;

        public Command CloseCommand { get; }
        private DBWallet _wallet;

        public WalletDetailReportViewModel() : base()
        {
            CloseCommand = new Command(ExecuteCloseCommand);
        }      

        async void ExecuteCloseCommand()
        {
            await Shell.Current.GoToAsync("..");
        }

        public int ItemId
        {
            set
            {
                _itemId = value;
            }
        }

        public string CurrentTab
        {
            set
            {
                _currentTab = value;
            }
        }

        /// <summary>
        /// int.Parse runs during navigation, so a non-numeric or null id throws from this setter.
        /// </summary>
        public string RegionId
        {
            set
            {
                _regionId = int.Parse(value);
            }
        }

        public string MarketId
        {
            set
            {
                _marketId = int.Parse(value);
            }
        }

        /// <summary>
        /// A row matches when its ItemId equals the stored item and its TipiPortofolit equals the
        /// stored tab, such as REGION. With no match, Wallet keeps its previous value, and the
        /// title is set either way.
        /// </summary>
        public void LoadData()
        {
            var items = CRM.Logic.Client.GetItems<DBWallet>(Core.Logic.Client.GetOrRefreshItemsUrl<DBWallet>(_regionId, _marketId), false, true, true).Where(x => x.ItemId == _itemId && x.TipiPortofolit == _currentTab).ToList();
            var item = items.Count > 0 ? items[0] : null;

            if (item != null)
                Wallet = item;

            Title = Core.Logic.Labels.WalletTitle;
        }

        public DBWallet Wallet
        {
            get => _wallet;
            set
            {
                if (_wallet == value) 
                    return; SetProperty(ref _wallet, value); 
            }
        }
    }
}
