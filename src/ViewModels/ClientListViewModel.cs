using System.Collections.Generic;
using System.Linq;
using CRM.Models;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// The stored clients to pick one from, for the screen that asked (Source: Opportunity, the
    /// new-opportunity screen; else the closing screen).
    /// </summary>
    [QueryProperty(nameof(Source), nameof(Source))]
    public class ClientListViewModel : BaseViewModel
    {
        public ClientListViewModel()
        {
            Clients = DataStore.GetCatalog<DBClient>();
        }

        public string Source { get; set; }

        public List<DBClient> Clients { get; }

        /// <summary>
        /// Goes back with the client picked: for the opportunity, as the ItemId it reads (its code,
        /// its id, its line, 0: none, and that it is a customer); for the closing, its code.
        /// </summary>
        public async void OnClientSelected(DBClient client)
        {
            if (Source != "Opportunity")
            {
                await Shell.Current.GoToAsync("..", new Dictionary<string, object> { ["ClientCode"] = client.SelvinixId });
                return;
            }
            var line = DataStore.GetCatalog<DBLine>().FirstOrDefault(l => l.Description == client.Line);
            var itemId = $"{{CD:{client.SelvinixId},clientId:'{client.ClientId}',lineId:'{line?.Id ?? 0}',prospecto:1}}";
            // A parameter, not a query: Shell would apply a query again whenever the screen shows.
            await Shell.Current.GoToAsync("..", new Dictionary<string, object> { [nameof(NewItemViewModel.ItemId)] = itemId });
        }
    }
}
