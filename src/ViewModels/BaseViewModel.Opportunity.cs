using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CRM.Models;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    public partial class BaseViewModel
    {
        private string itemLabel;
        private string commentsText;
        private bool paymentVisible;
        private ObservableCollection<DBComment> comments = new ObservableCollection<DBComment>();

        public Command SaveCommand { get; protected set; }

        /// <summary>
        /// The screen's heading (e.g. the opportunity's title).
        /// </summary>
        public string ItemLabel
        {
            get => itemLabel;
            set => SetProperty(ref itemLabel, value);
        }

        /// <summary>
        /// The comments of the screen's sale, and their text.
        /// </summary>
        public ObservableCollection<DBComment> Comments
        {
            get => comments;
            set => SetProperty(ref comments, value);
        }

        public string sCommentsText
        {
            get => commentsText;
            set => SetProperty(ref commentsText, value);
        }

        /// <summary>
        /// Comments written (on the new-comment screen) for an opportunity not saved yet; they are
        /// saved with it.
        /// </summary>
        public static List<DBComment> tempComments { get; } = new List<DBComment>();

        /// <summary>
        /// Whether the sale's payment (its sale order) shows: once the screen has one.
        /// </summary>
        public bool PaymentVisible
        {
            get => paymentVisible;
            set => SetProperty(ref paymentVisible, value);
        }

        protected void CtrlPaymentVisibility(int saleOrder)
        {
            PaymentVisible = saleOrder > 0;
        }

        /// <summary>
        /// The id of the line the screen's client has (0: none yet).
        /// </summary>
        protected virtual int ClientLineId => 0;

        /// <summary>
        /// Opens the client's line when the screen has one, else the lines to pick one from.
        /// </summary>
        protected Task CheckClientLineButtonAvailability(Func<string, Task> openLine, Func<Task> openSearch)
        {
            return ClientLineId > 0 ? openLine(ClientLineId.ToString()) : openSearch();
        }
    }
}
