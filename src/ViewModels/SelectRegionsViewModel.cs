using System.Collections.Generic;
using CRM.Models;

namespace CRM.ViewModels
{
    /// <summary>
    /// The regions chosen for the wallet report's filter, which the report takes when
    /// they are sent ("RegionsUpdated").
    /// </summary>
    public class SelectRegionsViewModel : BaseViewModel
    {
        public IEnumerable<DBRegion> Regions { get; set; }
    }
}
