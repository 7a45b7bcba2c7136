/*
 * Backs the reports menu. The constructor shows a short alert with the current user and region ids
 * and decides whether the wallet-by-region entry is visible. Each command loads vendors, regions
 * and markets from their repositories and builds the matching filter view model with a tab key. It
 * then wraps the view model in its filter page and pushes that page modally. The filter view model
 * later decides which report route opens.
 */
using CRM.Models;
using CRM.Repositories;
using CRM.Services;
using CRM.Views;
using System.Linq;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    public class ReportsViewModel : BaseViewModel
    {
        private bool _visibleWalletByRegion;
        public Command SalesCommand { get; }
        public Command WalletCommand { get; }
        public Command WalletByRegionCommand { get; }
        public Command SalesWorkByRegionCommand { get; }
        public ReportsViewModel()
        {
            // Shown on every construction of this view model.
            DependencyService.Get<IMessage>().ShortAlert("USER: " + GeneralConfigurations.UserId + " REG: " + GeneralConfigurations.RegionId);

            SalesCommand = new Command(OnSalesClicked);
            WalletCommand = new Command(OnWalletClicked);
            WalletByRegionCommand = new Command(OnWalletByRegionClicked);
            SalesWorkByRegionCommand = new Command(OnSalesWorkByRegionClicked);
            this.VisibleWalletByRegion = false;

            // Substring test: any UserType containing "AD" hides the wallet-by-region entry; all
            // other types show it.
            if (!GeneralConfigurations.UserType.Contains("AD"))
                this.VisibleWalletByRegion = true;
        }
        /// <summary>
        /// The tab key "SALESREPORTPAGE" gives the filter its summary title and routes to
        /// RESUMEREPORTPAGE.
        /// </summary>
        private async void OnSalesClicked(object obj)
        {
            // Passes the page currently on top of the navigation stack, cast to the filter page
            // type, as the view model's Page argument.
            ReportFilterViewModel reportFilterViewModel = new ReportFilterViewModel((ReportFilterPage)Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault(),
                                            "SALESREPORTPAGE", new DBVendorRepository().Search(null).ToList(), new DBRegionRepository().Search(null).ToList(), new DBMarketRepository().Search(null).ToList());

            ReportFilterPage filterPage = new ReportFilterPage(reportFilterViewModel);
            await Application.Current.MainPage.Navigation.PushModalAsync(filterPage);
        }
        /// <summary>
        /// Uses the wallet filter, which needs no vendor list, and routes to SALESWALLETREPORTPAGE.
        /// </summary>
        private async void OnWalletClicked(object obj)
        {
            ReportFilterWalletViewModel reportFilterViewModel = new ReportFilterWalletViewModel((ReportFilterWalletPage)Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault(),
                                            "WALLETPAGE", new DBRegionRepository().Search(null).ToList(), new DBMarketRepository().Search(null).ToList());

            ReportFilterWalletPage filterPage = new ReportFilterWalletPage(reportFilterViewModel);
            await Application.Current.MainPage.Navigation.PushModalAsync(filterPage);
        }
        /// <summary>
        /// The general filter has no case for "WALLETREGIONREPORTPAGE", so this command also ends
        /// at RESUMEREPORTPAGE, untitled.
        /// </summary>
        private async void OnWalletByRegionClicked(object obj)
        {
            ReportFilterViewModel reportFilterViewModel = new ReportFilterViewModel((ReportFilterPage)Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault(),
                                            "WALLETREGIONREPORTPAGE", new DBVendorRepository().Search(null).ToList(), new DBRegionRepository().Search(null).ToList(), new DBMarketRepository().Search(null).ToList());

            ReportFilterPage filterPage = new ReportFilterPage(reportFilterViewModel);
            await Application.Current.MainPage.Navigation.PushModalAsync(filterPage);
        }
        /// <summary>
        /// "SALESWORKPAGE" makes the filter navigate to SALESWORKREPORTPAGE.
        /// </summary>
        private async void OnSalesWorkByRegionClicked(object obj)
        {
            ReportFilterViewModel reportFilterViewModel = new ReportFilterViewModel((ReportFilterPage)Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault(),
                                            "SALESWORKPAGE", new DBVendorRepository().Search(null).ToList(),
                                                            new DBRegionRepository().Search(null).ToList(),
                                                            new DBMarketRepository().Search(null).ToList());

            ReportFilterPage filterPage = new ReportFilterPage(reportFilterViewModel);
            await Application.Current.MainPage.Navigation.PushModalAsync(filterPage);
        }
        public bool VisibleWalletByRegion { get => _visibleWalletByRegion; set => SetProperty(ref _visibleWalletByRegion, value); }
    }
}
