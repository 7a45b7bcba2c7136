using System.Collections.Generic;
using CRM.Models;

namespace CRM.ViewModels
{
    /// <summary>
    /// The markets chosen for the wallet report's filter, which the report takes when
    /// they are sent ("MarketsUpdated").
    /// </summary>
    public class SelectMarketsViewModel : BaseViewModel
    {
        public IEnumerable<DBMarket> Markets { get; set; }
    }
}
