/*
 * Loads one stored sale into the edit screen and writes the screen back into that sale's local
 * row. OnAppearing fills the lookup lists and the private fields (_localId, _clientId, _lineId and
 * the dates) that SaveSale relies on. SaveSale re-reads the row by _localId, then marks it
 * unsynced and asks Backgrounder to send pending changes.
 */
using CRM.DAL;
using CRM.Models;
using CRM.Services;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.ViewModels
{
    public partial class EditItemViewModel
    {
        /// <summary>
        /// The id of the sale's line, which the line search looks up.
        /// </summary>
        public int LineId
        {
            get => _lineId;
            set => SetProperty(ref _lineId, value);
        }

        /// <summary>
        /// Loads the sale named by ItemId into the screen: the six lookup lists, the sale's client,
        /// contact and line, its selections and dates. A sale already on the screen stays as it
        /// is (coming back from its comments or its closing).
        /// </summary>
        public async void OnAppearing()
        {
            // Skips when ItemId is not an integer or names the sale already loaded, so edits
            // already on the screen are not overwritten.
            if (!int.TryParse(ItemId, out var localId) || localId == _localId)
                return;

            // The lists are filled before the sale is read, so they are present even if the sale
            // turns out to be missing.
            ClientTypes = DataStore.GetCatalog<DBClientType>();
            _familyList = DataStore.GetCatalog<DBFamily>();
            Families = new ObservableCollection<DBFamily>(_familyList);
            FamilyWeights = new ObservableCollection<DBFamilyWeight>(DataStore.GetCatalog<DBFamilyWeight>());
            Proyects = DataStore.GetCatalog<DBProyect>();
            CloseStatuses = DataStore.GetCatalog<DBCloseStatus>();
            GainReasons = DataStore.GetCatalog<DBGainReason>();

            var sale = await DataStore.GetItemAsync(localId);
            if (sale == null)
                return;
            _saleswork = sale;
            // _localId is set only after the sale is found. A missing sale leaves the previous id
            // in place, so a later appearance tries again.
            _localId = sale.LocalId;
            _clientId = sale.ClientId;
            _recordNum = sale.RecordNum;
            _createdDate = sale.Created;
            _closeDate = sale.CloseDate;
            LineId = sale.LineId;

            // ClientMegaId is the matching client's SelvinixId, or null when no stored client has
            // this ClientId. SaveSale uses it to look the client up again.
            ClientMegaId = DataStore.GetCatalog<DBClient>().FirstOrDefault(c => c.ClientId == sale.ClientId)?.SelvinixId;
            ClientName = sale.ClientName;
            Email = sale.Email;
            Contact = sale.Contact;
            Phone = sale.Phone;
            Line = (await DataStore.GetLineAsync(sale.LineId.ToString()))?.Name;
            RecordNumFormat = sale.RecordNumFormat;
            // Shown in the dd/MM/yyyy pattern, the same one SaveSale parses back.
            Created = sale.Created.ToString("dd/MM/yyyy");
            Volumn = sale.Volumn;
            FamilySelected = Families.FirstOrDefault(f => f.Id == sale.FamilyId);
            FamilyWeightSelected = FamilyWeights.FirstOrDefault(w => w.Id == sale.WeightId);
            ProyectSelected = Proyects.FirstOrDefault(p => p.Id == sale.ProyectId);
            Specify = sale.Specify;
            CloseStatusSelected = CloseStatuses.FirstOrDefault(c => c.Id == sale.CloseStatusId);
            GainReasonSelected = GainReasons.FirstOrDefault(g => g.Id == sale.GainReasonId);
            // A sale with no order number shows 0, and SaveSale then writes that 0 back.
            SaleOrder = sale.SaleOrder ?? 0;
            SaleTypeSelected = sale.SalesTypeId;
            ClientTypeSelected = ClientTypes.FirstOrDefault(t => t.Id == sale.ClientTypeId);
            ProductTypeSelected = sale.ProductTypeId;
            // Shows the close date if there is one, else the expected end date, else nothing.
            CloseDateFormat = (sale.CloseDate ?? sale.SaleWorkEndingDate)?.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Writes the screen into the sale's local row, marks it to send and sends what is pending.
        /// A closing status closes the sale on the date given (today when none); an open one takes
        /// the date as the sale's expected end. "0" when saved, else the error.
        /// </summary>
        private async Task<string> SaveSale()
        {
            await MainService.ShowLoader(CurrentLanguage.dict.Loading);
            try
            {
                // Re-reads the row, so fields the screen does not show keep their stored values.
                var sale = await DataStore.GetItemAsync(_localId);
                // Client id and name change only when ClientMegaId finds a client. Otherwise the
                // stored ones stay.
                var client = string.IsNullOrEmpty(ClientMegaId) ? null : await DataStore.GetClientAsync(ClientMegaId);
                if (client != null)
                {
                    sale.ClientId = _clientId = client.ClientId;
                    sale.ClientName = client.ClientName;
                }
                sale.LineId = _lineId;
                sale.Contact = Contact;
                sale.Phone = Phone;
                sale.Email = Email;
                // Each ?? keeps the stored id when nothing is selected in that list.
                sale.ClientTypeId = ClientTypeSelected?.Id ?? sale.ClientTypeId;
                sale.Volumn = Volumn;
                sale.FamilyId = FamilySelected?.Id ?? sale.FamilyId;
                sale.ConquestProductName = FamilySelected?.Description ?? sale.ConquestProductName;
                sale.WeightId = FamilyWeightSelected?.Id ?? sale.WeightId;
                sale.ProyectId = ProyectSelected?.Id ?? sale.ProyectId;
                sale.Specify = Specify;
                sale.SaleOrder = SaleOrder;
                sale.SalesTypeId = SaleTypeSelected;
                sale.ProductTypeId = ProductTypeSelected;
                // Close status, gain reason and dates change only when a status is selected.
                if (CloseStatusSelected != null)
                {
                    // An empty date, or text not in dd/MM/yyyy form, falls back to today.
                    var date = DateTime.TryParseExact(CloseDateFormat, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.Today;
                    // A status value at or above CERRADO counts as closing, and the date becomes
                    // CloseDate. Below CERRADO, CloseDate is cleared and the date becomes the
                    // expected end.
                    var closes = CloseStatusSelected.ConquestStatusValue >= AppConstants.SaleStatus.ETAPAS.CERRADO;
                    sale.CloseStatusId = CloseStatusSelected.Id;
                    sale.ConquestStatusValue = CloseStatusSelected.ConquestStatusValue;
                    sale.StateName = CloseStatusSelected.Description;
                    // The gain reason is kept only when AddGains is set; otherwise it is cleared.
                    sale.GainReasonId = AddGains ? GainReasonSelected?.Id : null;
                    sale.CloseDate = closes ? date : (DateTime?)null;
                    if (!closes)
                        sale.SaleWorkEndingDate = date;
                }
                _closeDate = sale.CloseDate;
                sale.LastUpdateDate = DateTime.Now;
                sale.Synced = false;
                DBHelper.Database.UpdateSaleWork(sale);
                Backgrounder.DoRequestPendingChange();
                await MainService.CloseLoader();
                // "0" tells the caller the save succeeded. Any other returned value is an
                // exception's message.
                return "0";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
