using System.Collections.Generic;
using CRM.Models;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// The regions chosen for the wallet report's filter; Save hands them to the report
    /// ("RegionsUpdated").
    /// </summary>
    public class SelectRegionsViewModel : BaseViewModel
    {
        public IEnumerable<DBRegion> Regions { get; set; }
        public Command SaveCommand { get; }

        public SelectRegionsViewModel()
        {
            SaveCommand = new Command(() => MessagingCenter.Send(this, "RegionsUpdated"));
        }
    }
}
