/*
 * Shows a list of promotions and lets the user filter it by free text. LoadItemsCommand calls
 * LoadPromotions, and setting SearchText calls SearchPromotions. Both methods read rows from
 * DBPromotionRepository or the cached _promoList. Both move template promotions into the current
 * month, sort by BeginDate newest first, and rebuild the bound Promotion collection from copies,
 * adjusting the image path and Url on each copy. Tapping an item navigates through Shell to
 * PromoDetailPage with the promotion's id as ItemId.
 */
using CRM.Models;
using CRM.Repositories;
using CRM.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// Shell navigation assigns ItemId from the query parameter of the same name.
    /// </summary>
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public class PromoViewModel : BaseViewModel
    {
        string itemId;
        public Command LoadItemsCommand { get; }
        public Command<DBPromotion> ItemTapped { get; }
        /// <summary>
        /// Backing field of Promotion, the bound collection; both LoadPromotions and
        /// SearchPromotions clear and refill it in place rather than replacing it.
        /// </summary>
        public ObservableCollection<DBPromotion> _promotion;
        /// <summary>
        /// Raw repository rows cached by LoadPromotions; null until the first load, and
        /// SearchPromotions filters this cache in memory once it exists.
        /// </summary>
        private List<DBPromotion> _promoList;
        private string _search;

        public PromoViewModel()
        {
            Title = "Promoções";
            Promotion = new ObservableCollection<DBPromotion>();
            LoadItemsCommand = new Command(() => LoadPromotions());
            ItemTapped = new Command<DBPromotion>(OnItemSelected);
        }
        /// <summary>
        /// Ignores a null tap and otherwise passes PromotionID to the detail page as the ItemId
        /// query value.
        /// </summary>
        private async void OnItemSelected(DBPromotion item)
        {
            if (item == null)
                return;

            // This will push the PromoDetailPage onto the navigation stack
            await Shell.Current.GoToAsync($"{nameof(PromoDetailPage)}?{nameof(PromoDetailViewModel.ItemId)}={item.PromotionID}");
        }
        /// <summary>
        /// Runs as async void from LoadItemsCommand, so callers cannot await it, and exceptions are
        /// not returned to the command.
        /// </summary>
        private async void LoadPromotions()
        {
            // Counts the repository rows on a worker thread; the count only decides whether the
            // cache is refilled.
            long count = await Task.Run(() => new DBPromotionRepository().Search(null, false).Count);
            bool hasNoData = count == 0;

            // The cache is refilled when it is empty, and also whenever the repository reports
            // zero rows, even if a cache already exists.
            if (_promoList == null || hasNoData)
                _promoList = new DBPromotionRepository().Search(null, false);

            var month = DateTime.Now.Date.Month;
            var currentyear = DateTime.Now.Date.Year;
            // These are the same objects held in _promoList, so the date rewrite below changes the
            // cached rows in place.
            var template = this._promoList.Where(x => x.PromotionTemplate).ToList();
            for (int i = 0; i < template.Count; i++)
            {
                // Keeps the stored day but moves it into the current month and year, clamping to
                // the month length: a stored day of 31 in a 30-day month becomes day 30.
                template[i].BeginDate = new DateTime(currentyear, month, Math.Min(template[i].BeginDate.Day, DateTime.DaysInMonth(currentyear, month)));
                template[i].EndDate = new DateTime(currentyear, month, Math.Min(template[i].EndDate.Day, DateTime.DaysInMonth(currentyear, month)));
            }

            // Non-template rows first, then the re-dated templates; the following sort by
            // BeginDate decides the final order.
            var promoList = this._promoList.Where(x => x.PromotionTemplate == false).ToList();
            promoList.AddRange(template);
            promoList = promoList.OrderByDescending(x => x.BeginDate).ToList();
            _promotion.Clear();
            // Copies each row so the cache keeps its raw Url and Image. Image becomes the
            // configured promotion image folder plus the stored name plus ".png", and every "#" is
            // stripped from Url.
            promoList.ForEach(c => _promotion.Add(new DBPromotion()
            {
                PromotionID = c.PromotionID,
                Image = GeneralConfigurations.PromotionImagePath() + "/" + c.Image + ".png",
                Url = c.Url.Replace("#", string.Empty),
                En = c.En,
                Es = c.Es,
                Pt = c.Pt,
                BeginDate = c.BeginDate,
                EndDate = c.EndDate,
                MarketsString = c.MarketsString,
                Markets = c.Markets,
                PromotionTemplate = c.PromotionTemplate,
                Regions = c.Regions,
                RegionsString = c.RegionsString,
                Type = c.Type,
                VendorId = c.VendorId,
                VendorsString = c.VendorsString,
                Vendors = c.Vendors,
            })); ;

            //check if is web and add to list. Wallet.

            foreach (var item in _promotion)
                item.Url = CheckIfIsWebAndAddToList(item);

        }
        /// <summary>
        /// Returns Url unchanged unless Type, with "#" removed, is WALLET. In that case it builds
        /// an HTTPS wallet download address from the API host, the stripped Url and the current
        /// user id, and also writes it onto the item.
        /// </summary>
        private string CheckIfIsWebAndAddToList(DBPromotion item)
        {
            if (item.Type.Replace("#", string.Empty) == "WEBSITE" || item.Type.Replace("#", string.Empty) == "WALLET")
            {
                if (item.Type.Replace("#", string.Empty) == "WEBSITE")
                    item.Url = item.Url;
                else
                    item.Url = string.Format(Services.WebService.HttpsProtocol + @"{0}/download/wallet/{1}/{2}", GeneralConfigurations.APIURL, item.Url.Replace("#", string.Empty), GeneralConfigurations.UserId);

                return item.Url;
            }
            return item.Url;
        }

        /// <summary>
        /// Write-only and bound from the view; each assignment runs a new search immediately.
        /// </summary>
        public string SearchText
        {
            set
            {
                _search = value;
                SearchPromotions();
            }
        }
        /// <summary>
        /// Same pipeline as LoadPromotions, but the source rows are narrowed by the search text
        /// first.
        /// </summary>
        async void SearchPromotions()
        {
            string search = _search;
            List<DBPromotion> searchList;
            // Before any load has cached rows, the repository performs the search itself.
            if (_promoList == null)
                searchList = new DBPromotionRepository().Search(search, false).OrderByDescending(x => x.BeginDate).ToList();
            else
            {
                // A row matches if any listed field contains the text as a case-sensitive ordinal
                // substring; dates and the template flag are matched through their ToString text.
                searchList = _promoList.Where(x => x.Url.Contains(search) ||
                                                   x.En.Contains(search) ||
                                                   x.Es.Contains(search) ||
                                                   x.Pt.Contains(search) ||
                                                   x.BeginDate.ToString().Contains(search) ||
                                                   x.EndDate.ToString().Contains(search) ||
                                                   x.MarketsString.Contains(search) ||
                                                   x.PromotionTemplate.ToString().Contains(search) ||
                                                   x.RegionsString.Contains(search) ||
                                                   x.Type.Contains(search) ||
                                                   x.VendorId.Contains(search) ||
                                                   x.VendorsString.Contains(search)
                                       ).OrderByDescending(x => x.BeginDate).ToList();
            }

            // Template rows are re-dated to the current month exactly as in LoadPromotions, again
            // on the cached objects.
            var template = searchList.Where(x => x.PromotionTemplate).ToList();

            var month = DateTime.Now.Date.Month;
            var currentyear = DateTime.Now.Date.Year;

            for (int i = 0; i < template.Count; i++)
            {
                template[i].BeginDate = new DateTime(currentyear, month, Math.Min(template[i].BeginDate.Day, DateTime.DaysInMonth(currentyear, month)));
                template[i].EndDate = new DateTime(currentyear, month, Math.Min(template[i].EndDate.Day, DateTime.DaysInMonth(currentyear, month)));
            }

            var promoList = searchList.Where(x => x.PromotionTemplate == false).ToList();
            promoList.AddRange(template);
            promoList = promoList.OrderByDescending(x => x.BeginDate).ToList();
            _promotion.Clear();

            promoList.ForEach(c => _promotion.Add(new DBPromotion()
            {
                PromotionID = c.PromotionID,
                Image = GeneralConfigurations.PromotionImagePath() + "/" + c.Image + ".png",
                Url = c.Url.Replace("#", string.Empty),
                En = c.En,
                Es = c.Es,
                Pt = c.Pt,
                BeginDate = c.BeginDate,
                EndDate = c.EndDate,
                MarketsString = c.MarketsString,
                Markets = c.Markets,
                PromotionTemplate = c.PromotionTemplate,
                Regions = c.Regions,
                RegionsString = c.RegionsString,
                Type = c.Type,
                VendorId = c.VendorId,
                VendorsString = c.VendorsString,
                Vendors = c.Vendors
            }));

            //check if is web and add to list
            foreach (var item in _promotion)
                item.Url = CheckIfIsWebAndAddToList(item);
        }
        public ObservableCollection<DBPromotion> Promotion { get => _promotion; set => SetProperty(ref _promotion, value); }

        private string _lastSynced;
        public string LastSynced { set => SetProperty(ref _lastSynced, value); }
        /// <summary>
        /// Write-only; the value is stored through SetProperty, which raises change notification.
        /// </summary>
        public string ItemId
        {
            set => SetProperty(ref itemId, value);
        }
    }
}
