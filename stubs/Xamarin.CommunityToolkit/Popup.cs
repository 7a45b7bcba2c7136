// Stand-in for Xamarin.CommunityToolkit, which NuGet does not serve here. The app only derives its
// filter screens from Popup and pushes them modally, so here a popup is a page.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class Popup : ContentPage
    {
    }
}
