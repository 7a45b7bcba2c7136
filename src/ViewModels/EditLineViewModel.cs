/*
 * Holds the line id and phone number handed in by Shell navigation. Each setter raises a property
 * change through SetProperty so bound views refresh.
 */
using Xamarin.Forms;

namespace CRM.ViewModels
{
    /// <summary>
    /// The phone line chosen in the line search.
    /// </summary>
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    [QueryProperty(nameof(PhoneNumber), nameof(PhoneNumber))]
    public class EditLineViewModel : BaseViewModel
    {
        private string itemId;
        private string phoneNumber;

        public string ItemId
        {
            get => itemId;
            set => SetProperty(ref itemId, value);
        }

        public string PhoneNumber
        {
            get => phoneNumber;
            set => SetProperty(ref phoneNumber, value);
        }
    }
}
