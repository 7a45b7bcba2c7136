/*
 * Holds the client id and full name handed in by Shell navigation. Each setter raises a property
 * change so bound views refresh.
 */
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// The client chosen in the client search.
    /// </summary>
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    [QueryProperty(nameof(FullName), nameof(FullName))]
    public class EditClientViewModel : BaseViewModel
    {
        private string itemId;
        private string fullName;

        public string ItemId
        {
            get => itemId;
            set => SetProperty(ref itemId, value);
        }

        public string FullName
        {
            get => fullName;
            set => SetProperty(ref fullName, value);
        }
    }
}
