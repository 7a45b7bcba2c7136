/*
 * Models one sales opportunity that is kept on the device and uploaded to the service.
 * WSSaleWork's stored properties are the table columns. Its [Ignore] members either read and write
 * those same properties under the upload's names, so both names always hold one value, or hold
 * upload-only values that the table never keeps. DBSaleWork adds the SeqId key, sync flags and
 * display helpers, and it works out the editor's new-or-edited state from Synced and SyncedOn.
 * ToLocalSaleWork hands back the row itself, typed as a WSSaleWork, for the upload.
 */
using System;
using SQLite;
using CRM.Services;

namespace CRM.Models
{
    public class WSSaleWork
    {
        /// <summary>
        /// The upload reads and writes this same value as consecutive.
        /// </summary>
        public string RecordNum { set; get; }
        public int ClientId { set; get; }
        /// <summary>
        /// The account and its contact; stored under the column names the sales work lists query.
        /// </summary>
        [Column("Account1Name")]
        public string ClientName { set; get; }
        /// <summary>
        /// DBSaleWork's Contact1Name and Contact1ReportsAccount1Name both read and write this
        /// property, so a write through any of the three names replaces the other two.
        /// </summary>
        [Column("Contact1Name")]
        public string Contact { set; get; }
        public int LineId { set; get; }
        public string Phone { set; get; }
        public string Email { set; get; }
        public int SalesTypeId { set; get; }
        public int ClientTypeId { set; get; }
        /// <summary>
        /// The upload reads and writes this as count.
        /// </summary>
        public int Volumn { set; get; }
        public int ProductTypeId { set; get; }
        public int FamilyId { set; get; }
        public int WeightId { set; get; }
        public int ProyectId { set; get; }
        public string Specify { set; get; }
        /// <summary>
        /// Nullable and shared by three names: the upload's lostReason, the editor's SaleStatusId
        /// and StatusImage. StatusImage shows null as in progress.
        /// </summary>
        public int? CloseStatusId { set; get; }
        public int? GainReasonId { set; get; }
        /// <summary>
        /// The upload reads and writes this as fac.
        /// </summary>
        public int? SaleOrder { set; get; }
        /// <summary>
        /// Its text form is vendedor_code, and the upload's createBy is the same value.
        /// </summary>
        public int UserId { set; get; }
        public DateTime Created { set; get; }
        public DateTime? CloseDate { set; get; }
        /// <summary>
        /// The opportunity as the sales work lists show it: product (family) name, who created it,
        /// its state and status value (below 5 while open; a closed one has its close status's
        /// value), quote date, last change, ending date, region and sales amount.
        /// </summary>
        public string ConquestProductName { set; get; }
        public string CreateBy { set; get; }
        public string StateName { set; get; }
        /// <summary>
        /// Exposed as the upload's probability and as the editor's StageId; all three names share
        /// this one value.
        /// </summary>
        public int ConquestStatusValue { set; get; }
        public DateTime? QuoteDate { set; get; }
        public DateTime? LastUpdateDate { set; get; }
        public DateTime? SaleWorkEndingDate { set; get; }
        public string RegionName { set; get; }
        public decimal SalesSummary { set; get; }
        /// <summary>
        /// The code of the vendor's supervisor.
        /// </summary>
        public string Supervisor { set; get; }

        #region Upload (UpdateSaleWorks)
        /// <summary>
        /// The fields of the sales work upload: the ones the row holds are its own values under the
        /// upload's names; the others belong to the upload alone.
        /// </summary>
        [Ignore]
        public string consecutive { get => RecordNum; set => RecordNum = value; }
        /// <summary>
        /// [Ignore] keeps every upload name out of the table, so no value gets a second column.
        /// Each getter and setter goes straight to the stored property, so filling an upload object
        /// also fills the row.
        /// </summary>
        [Ignore]
        public int client { get => ClientId; set => ClientId = value; }
        [Ignore]
        public string name { get => ClientName; set => ClientName = value; }
        [Ignore]
        public string contact { get => Contact; set => Contact = value; }
        [Ignore]
        public string phone { get => Phone; set => Phone = value; }
        [Ignore]
        public string clientMail { get => Email; set => Email = value; }
        [Ignore]
        public int line { get => LineId; set => LineId = value; }
        [Ignore]
        public int createBy { get => UserId; set => UserId = value; }
        [Ignore]
        public DateTime? closeDate { get => CloseDate; set => CloseDate = value; }
        [Ignore]
        public int codProject { get => ProyectId; set => ProyectId = value; }
        [Ignore]
        public int sClientType { get => ClientTypeId; set => ClientTypeId = value; }
        [Ignore]
        public int count { get => Volumn; set => Volumn = value; }
        [Ignore]
        public string noteDetail { get => Specify; set => Specify = value; }
        [Ignore]
        public int saleOrigin { get => SalesTypeId; set => SalesTypeId = value; }
        [Ignore]
        public int? origin { get => GainReasonId; set => GainReasonId = value; }
        [Ignore]
        public int? lostReason { get => CloseStatusId; set => CloseStatusId = value; }
        [Ignore]
        public int? fac { get => SaleOrder; set => SaleOrder = value; }
        [Ignore]
        public string supervisor { get => Supervisor; set => Supervisor = value; }
        [Ignore]
        public DateTime createDate { get => Created; set => Created = value; }
        [Ignore]
        public int materialPipe { get => FamilyId; set => FamilyId = value; }
        [Ignore]
        public int screenSerial { get => WeightId; set => WeightId = value; }
        [Ignore]
        public int saleDestiny { get => ProductTypeId; set => ProductTypeId = value; }
        [Ignore]
        public string projectDesign { get => ConquestProductName; set => ConquestProductName = value; }
        [Ignore]
        public string stepCall { get => StateName; set => StateName = value; }
        /// <summary>
        /// Setting probability changes ConquestStatusValue, and through it StageId.
        /// </summary>
        [Ignore]
        public int probability { get => ConquestStatusValue; set => ConquestStatusValue = value; }
        [Ignore]
        public string agentName { get => CreateBy; set => CreateBy = value; }
        /// <summary>
        /// From here to agentCode, each member has its own backing value and is never stored. A row
        /// read back from the table therefore has 0 in the decimals and null in the dates and
        /// strings until the caller sets them again.
        /// </summary>
        [Ignore]
        public decimal ene { get; set; }
        [Ignore]
        public decimal feb { get; set; }
        [Ignore]
        public decimal mar { get; set; }
        [Ignore]
        public decimal apr { get; set; }
        [Ignore]
        public decimal may { get; set; }
        [Ignore]
        public decimal jun { get; set; }
        [Ignore]
        public decimal jul { get; set; }
        [Ignore]
        public decimal ago { get; set; }
        [Ignore]
        public decimal sep { get; set; }
        [Ignore]
        public decimal oct { get; set; }
        [Ignore]
        public decimal nov { get; set; }
        [Ignore]
        public decimal dec { get; set; }
        /// <summary>
        /// Nothing here sums the amounts above into total or derives percentage from budget; each
        /// holds only what is assigned.
        /// </summary>
        [Ignore]
        public decimal total { get; set; }
        [Ignore]
        public decimal budget { get; set; }
        [Ignore]
        public decimal percentage { get; set; }
        [Ignore]
        public DateTime? date { get; set; }
        [Ignore]
        public DateTime? date1 { get; set; }
        [Ignore]
        public DateTime? saleDate { get; set; }
        [Ignore]
        public string agentMail { get; set; }
        [Ignore]
        public string address { get; set; }
        [Ignore]
        public string dist { get; set; }
        [Ignore]
        public string esFinal { get; set; }
        [Ignore]
        public string ledControl { get; set; }
        [Ignore]
        public string bank { get; set; }
        [Ignore]
        public string projectName { get; set; }
        [Ignore]
        public string projectNameAlt { get; set; }
        [Ignore]
        public string ouser { get; set; }
        [Ignore]
        public string promoCode { get; set; }
        [Ignore]
        public string promoName { get; set; }
        [Ignore]
        public string promoUsed { get; set; }
        [Ignore]
        public string regionCode { get; set; }
        /// <summary>
        /// This differs from the stored RegionName only in case, but it is a separate value:
        /// writing regionName leaves RegionName unchanged, and regionName is lost on reload.
        /// </summary>
        [Ignore]
        public string regionName { get; set; }
        [Ignore]
        public string representative { get; set; }
        [Ignore]
        public string agentCode { get; set; }
        #endregion
    }

    [Table("DBSaleWork")]
    public class DBSaleWork : WSSaleWork
    {
        /// <summary>
        /// Stored as column SeqId and assigned by SQLite on insert; it is 0 on a row that has not
        /// been inserted yet.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("SeqId")]
        public int LocalId { set; get; }
        /// <summary>
        /// Id, id and SeqId all read and write LocalId, so setting any of them changes the key used
        /// by the next update.
        /// </summary>
        [Ignore]
        public int Id { get => LocalId; set => LocalId = value; }
        [Ignore]
        public int id { get => LocalId; set => LocalId = value; }
        [Ignore]
        public int SeqId { get => LocalId; set => LocalId = value; }
        /// <summary>
        /// The stored column Account1Name already maps to ClientName; this property gives the same
        /// value under the column's own name without adding a column.
        /// </summary>
        [Ignore]
        public string Account1Name { get => ClientName; set => ClientName = value; }
        [Ignore]
        public string Contact1Name { get => Contact; set => Contact = value; }
        [Ignore]
        public string Contact1ReportsAccount1Name { get => Contact; set => Contact = value; }

        /// <summary>
        /// The sale under the names of the opportunity editor: its status is its close status, its
        /// stage its status value; a sale never sent to the service is new.
        /// </summary>
        [Ignore]
        public int? SaleStatusId { get => CloseStatusId; set => CloseStatusId = value; }
        [Ignore]
        public int StageId { get => ConquestStatusValue; set => ConquestStatusValue = value; }
        /// <summary>
        /// The code is parsed into UserId. For example "42" sets 42, while null, empty or
        /// non-numeric text such as "A7" sets 0.
        /// </summary>
        [Ignore]
        public string vendedor_code { get => UserId.ToString(); set => UserId = int.TryParse(value, out var id) ? id : 0; }
        /// <summary>
        /// Read-only. It is nuevo only while Synced is false and SyncedOn is null. If either is
        /// set, for example Synced false with a SyncedOn time, it is editado.
        /// </summary>
        [Ignore]
        public int StatusSale { get => !Synced && SyncedOn == null ? (int)enumState.nuevo : (int)enumState.editado; }
        /// <summary>
        /// Another name for Created. A write through it changes the upload's createDate as well.
        /// </summary>
        [Ignore]
        public DateTime CreatedOnMovil { get => Created; set => Created = value; }
        public DateTime LastUpdate { set; get; }
        /// <summary>
        /// Together with SyncedOn, this decides StatusSale.
        /// </summary>
        public Boolean Synced { set; get; }
        public DateTime? SyncedOn { set; get; }
        public Boolean CanDelete { set; get; }

        [Ignore]
        public string LastUpdateStr { get { return LastUpdate.ToDateStrESsec(LastUpdate); } }
        [Ignore]
        public string RecordNumFormat { get { return RecordNum.ToTitleListSeg(); } }
        [Ignore]
        public string StatusImage { get {
                // A won sale shows the ready icon, status 0 the closed icon; null or any other
                // value falls through to the in-progress icon.
                if (CloseStatusId == AppConstants.SaleStatus.CERRADA_GANADO) return "ready.png";
                if (CloseStatusId == 0) return "closed.png";
                return "tics.png";
            } }

        /// <summary>
        /// The row as the service's sales work, to upload.
        /// </summary>
        public WSSaleWork ToLocalSaleWork()
        {
            // No copy is made: the result is this same object, so changes through it change the
            // row, and its runtime type is still DBSaleWork.
            return this;
        }
    }
}
