using System.Collections.Generic;
using CRM.Models;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// The markets chosen for the wallet report's filter; Save hands them to the report
    /// ("MarketsUpdated").
    /// </summary>
    public class SelectMarketssViewModel : BaseViewModel
    {
        public IEnumerable<DBMarket> Markets { get; set; }
        public Command SaveCommand { get; }

        public SelectMarketssViewModel()
        {
            SaveCommand = new Command(() => MessagingCenter.Send(this, "MarketsUpdated"));
        }
    }
}
