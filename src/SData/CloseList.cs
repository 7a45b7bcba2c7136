namespace CRM.SData
{
    /// <summary>
    /// A closing of a sale: its document, the client, what was sold and how it closed.
    /// </summary>
    public class CloseList
    {
        /// <summary>
        /// The local id of the sale it closes.
        /// </summary>
        public int SaleLocalId { get; set; }
        public string DOCUMENT_NUM { get; set; }
        public string ASSIGNED_TYPE { get; set; }
        public string ACTIVITY_TYPE { get; set; }
        public int QTY { get; set; }
        public string CLIENT_TYPE { get; set; }
        public int CLIENT_CONTACT_ID { get; set; }
        public int SALE_TYPE_ID { get; set; }
        public int PRODUCT_TYPE_ID { get; set; }
        public int FAMILY_ID { get; set; }
        public int FAMILY_WEIGTH_TYPE_ID { get; set; }
        public int PROYECT_ID { get; set; }
        public int IS_CLOSED { get; set; }
        public string WHR_SERIE { get; set; }
        public string SERIE_DOCUMENT { get; set; }
        public string SALLER { get; set; }
        public string BILL_CUSTOMER { get; set; }
        public string ORDER_NUM { get; set; }
        public int CLOSE_STATUS_ID { get; set; }
        public string SPECIFY_CHANGE { get; set; }
        public int GAIN_REASON_ID { get; set; }
        public int CreatedOffline { get; set; }
        public int UpdatedOffLine { get; set; }
        public int ISDELETED { get; set; }

        public override string ToString()
        {
            return $"{BILL_CUSTOMER} | {DOCUMENT_NUM} | {QTY}";
        }
    }
}
