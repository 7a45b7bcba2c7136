/*
 * Receives the results of the client and line lookups on the closing screen. On its first
 * appearance it loads the sale named by itemId, along with that sale's lookup lists. SaleType and
 * ProductType are write-only: a picked name goes straight to its selection helper.
 */
using System.Collections.Generic;
using System.Linq;
using CRM.Models;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// The lookups come back with the client's code (ClientCode) or the line (LineName).
    /// </summary>
    [QueryProperty(nameof(ClientCode), nameof(ClientCode))]
    [QueryProperty(nameof(LineName), nameof(LineName))]
    public partial class CloseItemViewModel
    {
        /// <summary>
        /// Zero until a sale has loaded. A nonzero value makes later OnAppearing calls, such as on
        /// return from a lookup, do nothing.
        /// </summary>
        private int saleLocalId;

        public List<string> SaleTypes { get; } = new List<string> { "Nueva", "Cambio", "Primera compra" };

        public List<string> ProductTypes { get; } = new List<string> { "Brands", "NG Products" };

        public string SaleType
        {
            set => GetSaleTypeSelectedId(value);
        }

        public string ProductType
        {
            set => GetProductTypeSelectedId(value);
        }

        /// <summary>
        /// The client picked in the client lookup: its closing is built once the lookup has closed.
        /// </summary>
        public string ClientCode
        {
            // SetClientInfo is posted to the main thread instead of run at once, so it runs after
            // this setter has returned. The true argument is passed to it unchanged.
            set => Device.BeginInvokeOnMainThread(() => SetClientInfo(value, true));
        }

        public string LineName
        {
            set => SetLine(value);
        }

        /// <summary>
        /// Loads the sale named by ItemId into the screen with the lookup lists, once.
        /// </summary>
        public async void OnAppearing()
        {
            // Returns early when a sale is already loaded or itemId is not an integer. For
            // example, "12" loads sale 12, while "abc" loads nothing.
            if (saleLocalId != 0 || !int.TryParse(itemId, out var localId))
                return;
            var sale = await DataStore.GetItemAsync(localId);
            if (sale == null)
                return;
            // Set only once the sale is known to exist, so a missing sale lets the next appearance
            // try again.
            saleLocalId = localId;

            // Status lists each distinct, non-null state name found in the stored sales work.
            Status = DataStore.GetCatalog<DBSaleWork>().Select(s => s.StateName).Where(s => s != null).Distinct().ToList();
            ClientTypes = DataStore.GetCatalog<DBClientType>();
            Families = DataStore.GetCatalog<DBFamily>();
            FamilyWeights = new System.Collections.ObjectModel.ObservableCollection<DBFamilyWeight>(DataStore.GetCatalog<DBFamilyWeight>());
            Proyects = DataStore.GetCatalog<DBProyect>();
            CloseStatuses = DataStore.GetCatalog<DBCloseStatus>();
            GainReasons = DataStore.GetCatalog<DBGainReason>();

            ClientName = sale.ClientName;
            Email = sale.Email;
            Phone = sale.Phone;
            Contact = sale.Contact;
            Line = (await DataStore.GetLineAsync(sale.LineId.ToString()))?.Name;
            RecordNumFormat = sale.RecordNumFormat;
            Volumn = sale.Volumn;
            // Each selection matches a sale id against the list just loaded. An id with no match
            // leaves that selection null.
            ClientTypeSelected = ClientTypes.FirstOrDefault(t => t.Id == sale.ClientTypeId);
            FamilySelected = Families.FirstOrDefault(f => f.Id == sale.FamilyId);
            FamilyWeightSelected = FamilyWeights.FirstOrDefault(w => w.Id == sale.WeightId);
            ProyectSelected = Proyects.FirstOrDefault(p => p.Id == sale.ProyectId);
            CloseStatusSelected = CloseStatuses.FirstOrDefault(c => c.Id == sale.CloseStatusId);
            GainReasonSelected = GainReasons.FirstOrDefault(g => g.Id == sale.GainReasonId);
            Specify = sale.Specify;
            SaleTypeSelected = sale.SalesTypeId;
            ProductTypeSelected = sale.ProductTypeId;
        }
    }
}
