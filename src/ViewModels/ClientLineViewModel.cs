/*
 * Shows one stored line's name, looked up from the id Shell hands in. On Accept it navigates back
 * one level, and passes that id back as Param only when the screen was opened from the
 * new-opportunity screen.
 */
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// One stored line (ItemId, its id); from the new-opportunity screen, Accept takes it back there.
    /// </summary>
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    [QueryProperty(nameof(IsFromOpportunity), nameof(IsFromOpportunity))]
    public class ClientLineViewModel : BaseViewModel
    {
        private string itemId;
        private string name;

        public ClientLineViewModel()
        {
            AcceptCommand = new Command(OnAcceptClicked);
        }

        public Command AcceptCommand { get; }

        public string ItemId
        {
            get => itemId;
            set
            {
                itemId = value;
                // The line is looked up as soon as Shell sets the id. When no line is found, Name
                // becomes null.
                Name = DataStore.GetLineAsync(value).Result?.Name;
            }
        }

        public bool IsFromOpportunity { get; set; }

        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        async void OnAcceptClicked()
        {
            await Shell.Current.GoToAsync(IsFromOpportunity ? $"..?Param={ItemId}" : "..");
        }
    }
}
