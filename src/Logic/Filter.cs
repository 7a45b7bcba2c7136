using System.Collections.Generic;

namespace CRM.Logic
{
    /// <summary>
    /// The popups of the wallet report's filter.
    /// </summary>
    public enum FilterRegionPopups { Region }

    public enum FilterMarketPopups { Market }

    /// <summary>
    /// One choice of a filter popup: its name, and the filter values (by property name) it sets.
    /// </summary>
    public class FilterItem
    {
        public string Name { get; set; }
        public Dictionary<string, string> ConfigFilter { get; set; }
    }
}
