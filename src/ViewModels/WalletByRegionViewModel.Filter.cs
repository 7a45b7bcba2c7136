using System.Collections.Generic;
using CRM.Logic;
using CRM.Models;
using CRM.Views;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// The wallet report's region and market: from the report filter it is opened with, and from
    /// its own filter popup.
    /// </summary>
    public partial class WalletByRegionViewModel
    {
        private string regionId;
        private string marketId;

        /// <summary>
        /// The report filter's region and market become the report's current ones; then the
        /// report loads.
        /// </summary>
        public VendorReportFilter Filter
        {
            set
            {
                Settings.RptWalletRegionFilter = int.TryParse(value?.RegionId, out var region) ? region : 0;
                Settings.RptWalletMarketFilter = int.TryParse(value?.MarketId, out var market) ? market : 0;
                LoadDataByRol();
            }
        }

        /// <summary>
        /// Shows the choices in the filter popup; the choice comes back as "ItemSelected".
        /// </summary>
        async void FilterPopupShow(List<FilterItem> items)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new FilterPopupPage(new FilterPopupViewModel(items)));
        }
    }
}
