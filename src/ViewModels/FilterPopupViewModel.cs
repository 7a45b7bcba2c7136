using System.Collections.Generic;
using CRM.Logic;
using CRM.Models;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// The wallet report's filter popup: the chosen item's region and market become the report's
    /// current ones, and the report is told ("ItemSelected").
    /// </summary>
    public class FilterPopupViewModel : BaseViewModel
    {
        public List<FilterItem> Items { get; }
        public Dictionary<string, string> ConfigFilter { get; private set; }
        public Command<FilterItem> ItemTapped { get; }

        public FilterPopupViewModel(List<FilterItem> items)
        {
            Items = items;
            ItemTapped = new Command<FilterItem>(OnItemSelected);
        }

        async void OnItemSelected(FilterItem item)
        {
            ConfigFilter = item.ConfigFilter;
            Settings.RptWalletRegionFilter = int.Parse(ConfigFilter[nameof(DBWallet.RegionId)]);
            Settings.RptWalletMarketFilter = int.Parse(ConfigFilter[nameof(DBWallet.MarketId)]);
            await Application.Current.MainPage.Navigation.PopModalAsync();
            MessagingCenter.Send<FilterPopupViewModel, object>(this, "ItemSelected", item);
        }
    }
}
