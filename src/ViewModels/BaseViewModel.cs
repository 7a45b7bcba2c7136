/*
 * Base for the view models: change notification, a busy flag and title, a local data store, a
 * connectivity check, and two helpers for the local tables. RefreshCatalogs reads the stored
 * credentials and then, one catalog at a time, downloads it, clears its table and inserts the
 * result. ResetUserData clears the user-specific tables.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CRM.Models;
using CRM.Services;

namespace CRM.ViewModels
{
    public partial class BaseViewModel : INotifyPropertyChanged
    {
        private bool isBusy;
        private string title;

        public bool IsBusy
        {
            get { return isBusy; }
            // This setter raises PropertyChanged on every assignment, even when the value is
            // unchanged, unlike SetProperty.
            set { isBusy = value; OnPropertyChanged(); }
        }

        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The local data.
        /// </summary>
        public DataStore DataStore { get; } = new DataStore();

        /// <summary>
        /// Whether the phone is on the internet.
        /// </summary>
        public bool IsConnected => ConnectionState.CheckConnection();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a setter can call this with no
        /// argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged when it differs from the field's; returns
        /// whether it changed.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            // Uses the type's default equality: for a reference type without an Equals override
            // this compares identity, so a new object with the same contents still counts as a
            // change and raises the event.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// The name is forwarded explicitly because otherwise CallerMemberName inside SetProperty
        /// would record "SetValue" instead of the property.
        /// </summary>
        protected bool SetValue<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            return SetProperty(ref backingStore, value, propertyName);
        }

        /// <summary>
        /// Downloads the catalogs of the signed-in user's service into the local tables; without
        /// a session there is nothing to download.
        /// </summary>
        protected async Task RefreshCatalogs()
        {
            var user = Settings.UserName;
            var password = Settings.UserPass;
            // Only the user name decides whether there is a session; the password is passed along
            // as read.
            if (string.IsNullOrEmpty(user))
                return;
            var db = DBHelper.Database;
            // Each catalog is downloaded before its table is cleared, so a failed download leaves
            // that table with its old rows; a failure in a Clear or Add call after the clear can
            // leave it empty.
            try
            {
                var types = await WebService.GetTypes(user, password);
                db.ClearClientType();
                db.AddClientType(types);
                var families = await WebService.GetFamilias(user, password);
                db.ClearFamilies();
                db.AddFamily(families);
                var weights = await WebService.GetFamilyWeights(user, password);
                db.ClearFamilyWeights();
                db.AddFamilyWeights(weights);
                var projects = await WebService.GetProjects(user, password);
                db.ClearProyects();
                db.AddProyect(projects);
                var closeStatuses = await WebService.GetCloseStatus(user, password);
                db.ClearCloseStatuses();
                db.AddCloseStatus(closeStatuses);
                var gainReasons = await WebService.GetGainReasons(user, password);
                db.ClearGainReasons();
                db.AddGainReason(gainReasons);
                var lines = await WebService.GetLines(user, password);
                db.ClearLines();
                db.AddLine(lines);
                var markets = await WebService.GetMarkets(user, password);
                db.ClearMarkets();
                db.AddMarket(markets);
                var regions = await WebService.GetRegions(user, password);
                db.ClearRegions();
                db.AddRegion(regions);
            }
            catch (System.Exception ex)
            {
                // Any exception ends the sequence: catalogs already stored keep the new data,
                // later ones keep the old, and nothing is rethrown to the caller.
                Common.TrySendError(ex);
            }
        }

        /// <summary>
        /// Removes the previous user's data (vendors, clients, contacts, wallet and vendor sales)
        /// before the signed-in user's is downloaded.
        /// </summary>
        protected void ResetUserData()
        {
            // Catalog tables are left as they are; these tables are only emptied here, not
            // refilled.
            var db = DBHelper.Database;
            db.ClearVendors();
            db.ClearClients();
            db.ClearContacts();
            db.ClearWallet();
            db.ClearVendorSales();
        }
    }
}
