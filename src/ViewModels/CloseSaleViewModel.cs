using System;
using System.Collections.ObjectModel;
using System.Linq;
using CRM.DAL;
using CRM.Models;
using CRM.SData;
using CRM.Services;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// The close-sale screen: the closings to save, a sale's own (LocalId) or a draft handed over
    /// by the closing screen (CloseInfo).
    /// </summary>
    [Xamarin.Forms.QueryProperty(nameof(LocalId), nameof(LocalId))]
    public class CloseSaleViewModel : BaseViewModel
    {
        private string localId;

        public CloseSaleViewModel()
        {
            SaveCommand = new Command(OnSaveClicked);
        }

        public ObservableCollection<CloseList> Items { get; } = new ObservableCollection<CloseList>();

        /// <summary>
        /// The sale the closings handed over are for.
        /// </summary>
        public int SaleLocalId { get; set; }

        public bool AddGains { get; set; }

        public bool AddSpecify { get; set; }

        /// <summary>
        /// The sale whose closing shows, from its close fields.
        /// </summary>
        public string LocalId
        {
            get => localId;
            set
            {
                localId = value;
                var sale = DataStore.GetItemAsync(int.Parse(value)).Result;
                if (sale != null)
                    CloseInfo = new CloseList
                    {
                        SaleLocalId = sale.LocalId,
                        DOCUMENT_NUM = sale.SaleOrder?.ToString(),
                        QTY = sale.Volumn,
                        CLIENT_TYPE = sale.ClientTypeId.ToString(),
                        CLIENT_CONTACT_ID = sale.ClientId,
                        SALE_TYPE_ID = sale.SalesTypeId,
                        PRODUCT_TYPE_ID = sale.ProductTypeId,
                        FAMILY_ID = sale.FamilyId,
                        FAMILY_WEIGTH_TYPE_ID = sale.WeightId,
                        PROYECT_ID = sale.ProyectId,
                        BILL_CUSTOMER = sale.ClientName,
                        ORDER_NUM = sale.SaleOrder?.ToString(),
                        CLOSE_STATUS_ID = sale.CloseStatusId ?? 0,
                        SPECIFY_CHANGE = sale.Specify,
                        GAIN_REASON_ID = sale.GainReasonId ?? 0
                    };
            }
        }

        /// <summary>
        /// A closing to save: it joins the list.
        /// </summary>
        public CloseList CloseInfo
        {
            get => Items.LastOrDefault();
            set
            {
                if (value.SaleLocalId == 0)
                    value.SaleLocalId = SaleLocalId;
                Items.Add(value);
            }
        }

        /// <summary>
        /// Writes each closing into its sale's local row (its close status, reason, document
        /// number and what was sold), sends the sales work and goes back to the lists.
        /// </summary>
        async void OnSaveClicked()
        {
            var statuses = DataStore.GetCatalog<DBCloseStatus>();
            foreach (var close in Items)
            {
                var sale = await DataStore.GetItemAsync(close.SaleLocalId);
                if (sale == null)
                    continue;
                var status = statuses.FirstOrDefault(s => s.Id == close.CLOSE_STATUS_ID);
                sale.CloseStatusId = close.CLOSE_STATUS_ID;
                sale.ConquestStatusValue = status?.ConquestStatusValue ?? sale.ConquestStatusValue;
                sale.StateName = status?.Description ?? sale.StateName;
                sale.GainReasonId = close.GAIN_REASON_ID > 0 ? close.GAIN_REASON_ID : (int?)null;
                sale.Specify = close.SPECIFY_CHANGE ?? sale.Specify;
                sale.SaleOrder = int.TryParse(close.DOCUMENT_NUM, out var document) ? document : sale.SaleOrder;
                sale.Volumn = close.QTY;
                sale.FamilyId = close.FAMILY_ID;
                sale.WeightId = close.FAMILY_WEIGTH_TYPE_ID;
                sale.ProyectId = close.PROYECT_ID;
                sale.SalesTypeId = close.SALE_TYPE_ID;
                sale.ProductTypeId = close.PRODUCT_TYPE_ID;
                sale.CloseDate = sale.CloseDate ?? DateTime.Today;
                sale.LastUpdateDate = DateTime.Now;
                sale.Synced = false;
                DBHelper.Database.UpdateSaleWork(sale);
            }
            Items.Clear();
            Backgrounder.DoRequestPendingChange();
            await Shell.Current.Navigation.PopToRootAsync();
        }
    }
}
