/*
 * Shows and adds comments for one sale, with Shell filling ItemId, CanAdd and SaleLocalId from the
 * navigation query. Setting ItemId starts a fire-and-forget load that replaces Comments with a new
 * collection built from DataStore.GetItemsCommentsAsync(ItemId, 0). AddCommand builds a DBComment
 * from the bound Text, the current UTC time, SaleLocalId and the session user's vendedor_code and
 * Supervisor, stores it, and then pops back. A new comment is tied to SaleLocalId rather than
 * ItemId, so a caller that wants to add comments must pass both.
 */
using CRM.DAL;
using CRM.Models;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    [QueryProperty(nameof(CanAdd), nameof(CanAdd))]
    [QueryProperty(nameof(SaleLocalId), nameof(SaleLocalId))]
    public class CommentsViewModel : BaseViewModel
    {
        private string itemId;
        private bool canAdd;
        /// <summary>
        /// Local id of the sale that a new comment belongs to; it stays 0 when the query omits
        /// SaleLocalId.
        /// </summary>
        private int saleLocalId;
        private string _text;
        private string recordNum;
        private ObservableCollection<DBComment> _comments;

        public Command AddCommand { get; }

        public CommentsViewModel()
        {
            AddCommand = new Command(OnAddClicked);
        }

        /// <summary>
        /// Reads the session user at click time, so the comment carries whoever is logged in at
        /// that moment. Text may be null or empty and is stored as it is.
        /// </summary>
        async void OnAddClicked(object obj)
        {
            var user = MainService.CustomerService.GetUserSession();
            DBComment comm = new DBComment()
            {
                Text = this._text,
                Datecreated = DateTime.UtcNow,
                SaleLocalId = this.saleLocalId,
                vendedor_code = user.vendedor_code,
                Supervisor = user.Supervisor
             };
            await DataStore.AddCommentAsync(comm);
            // Pops only after the insert has completed, so the page does not close while the write
            // is still running.
            await Shell.Current.Navigation.PopAsync();
        }

        public new ObservableCollection<DBComment> Comments
        {
            get => _comments;
            set => SetProperty(ref _comments, value);
        }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        /// <summary>
        /// async void, so the ItemId setter cannot await it: the list arrives after the setter has
        /// returned, and an exception here does not reach the setter. The second argument is 0 on
        /// every call.
        /// </summary>
        private async void GetComments(string value)
        {
            Comments = new ObservableCollection<DBComment>(
                    await DataStore.GetItemsCommentsAsync(value, 0));
        }

        public string ItemId
        {
            get => itemId;
            set
            {
                // The id is stored before the load starts. Each new value starts another load, and
                // whichever load finishes last sets Comments.
                SetProperty(ref itemId, value);
                GetComments(value);
            }
        }

        public int SaleLocalId
        {
            get => saleLocalId;
            set => SetProperty(ref saleLocalId, value);
        }

        public bool CanAdd
        {
            get => canAdd;
            set => SetProperty(ref canAdd, value);
        }
    }
}
