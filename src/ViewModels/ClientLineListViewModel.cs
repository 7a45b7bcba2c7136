using System;
using System.Collections.Generic;
using System.Linq;
using CRM.Models;
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// The stored lines to pick one from: the client's (ClientId), or all of them.
    /// </summary>
    [QueryProperty(nameof(ClientId), nameof(ClientId))]
    public class ClientLineListViewModel : BaseViewModel
    {
        private int clientId;
        private List<DBLine> lines;

        public ClientLineListViewModel()
        {
            Lines = DataStore.GetCatalog<DBLine>();
        }

        /// <summary>
        /// The client whose lines show.
        /// </summary>
        public int ClientId
        {
            get => clientId;
            set
            {
                clientId = value;
                Lines = DataStore.GetCatalog<DBLine>().Where(l => l.ClientId == value).ToList();
            }
        }

        public List<DBLine> Lines
        {
            get => lines;
            set => SetProperty(ref lines, value);
        }

        /// <summary>
        /// Goes back with the line picked: its id (Param, for the opportunity) and its name
        /// (LineName, for the closing).
        /// </summary>
        public async void OnLineSelected(DBLine line)
        {
            await Shell.Current.GoToAsync($"..?Param={line.Id}&LineName={Uri.EscapeDataString(line.Description)}");
        }
    }
}
