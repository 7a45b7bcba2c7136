/*
 * Shows one wallet entry for a client or business. Setting ItemId looks up the entry by EntityId
 * and fills Wallet, ClientName and the page title, and CloseCommand goes back one page.
 */
using System;
using Xamarin.Forms;
using CRM.Models;
using System.Linq;

namespace CRM.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public class WalletDetailClientViewModel : BaseViewModel
    {
        private int itemId;

        public Command CloseCommand { get; }
        private DBWallet _wallet;
        private string _clientName;

        public WalletDetailClientViewModel() : base()
        {
            CloseCommand = new Command(ExecuteCloseCommand);
        }

        async void ExecuteCloseCommand()
        {
            await Shell.Current.GoToAsync("..");
        }

        public DBWallet Wallet
        {
            get => _wallet;
            set
            {
                if (_wallet == value)
                    return;
                SetProperty(ref _wallet, value);
            }
        }

        public string ClientName
        {
            get => _clientName;
            set
            {
                if (_clientName == value)
                    return;
                SetProperty(ref _clientName, value);
            }
        }

        /// <summary>
        /// Shell sets this from the query string. Setting it loads the wallet straight away, and
        /// any failure is written to the console and shown in an alert.
        /// </summary>
        public int ItemId
        {
            set
            {
                itemId = value;
                try
                {
                    LoadWallet(itemId);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Failed to Load Item");
                    // The alert task is discarded, so the setter returns without waiting for the
                    // alert to close.
                    _ = App.Current.MainPage.DisplayAlert(Core.Logic.Labels.AlertaLabel, Logic.ExceptionManager.GetDescription(ex), Core.Logic.Labels.Ok);
                }

            }
        }

        /// <summary>
        /// Looks for rows whose EntityId equals id, first in the data read with the second flag
        /// true. When none match, it searches again with that flag false, and the first match wins.
        /// </summary>
        void LoadWallet(int id)
        {
            var items = Core.Logic.Client.GetItems<DBWallet>(Core.Logic.Client.GetOrRefreshItemsUrl<DBWallet>(), true, true, false).Where(x => x.EntityId == id).ToList();
            if (items.Count == 0)
                items = Core.Logic.Client.GetItems<DBWallet>(Core.Logic.Client.GetOrRefreshItemsUrl<DBWallet>(), true, false, false).Where(x => x.EntityId == id).ToList();

            // With no match, Wallet and ClientName keep their earlier values, but the title is
            // still set.
            var item = items.Count > 0 ? items[0] : null;

            if (item != null)
            {
                Wallet = item;
                // A row whose Model is "DBWallet" is labelled as a client and any other row as a
                // business. For example, EntityName A and EntityFN B give the client word followed
                // by ": A - B".
                ClientName = (item.Model == nameof(Models.DBWallet) ? Core.Logic.Labels.ClientLowerCaseLabel : Core.Logic.Labels.BusinessLowerCaseLabel) + ": " + item.EntityName + " - " + item.EntityFN;
            }

            Title = Core.Logic.Labels.WalletDetailClientTitle;
        }
    }
}
