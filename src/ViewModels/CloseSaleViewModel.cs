using System.Collections.ObjectModel;
using System.Linq;
using CRM.Models;
using CRM.SData;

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

        public ObservableCollection<CloseList> Items { get; } = new ObservableCollection<CloseList>();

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
                        DOCUMENT_NUM = sale.RecordNum,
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
            set => Items.Add(value);
        }
    }
}
