using System.Collections.Generic;

namespace CRM.Controls.AdvancedEntry.NavigationModel
{
    /// <summary>
    /// What a page is opened with: values by the name of its view model's property.
    /// </summary>
    public class NavigationParameters : Dictionary<string, object>
    {
    }
}
