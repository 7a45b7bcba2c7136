using CRM.Models;
using CRM.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentsPage : ContentPage
    {
        /// <summary>
        /// The sale's comments (ItemId) and, when CanAdd, the entry to add one.
        /// </summary>
        public CommentsPage()
        {
            InitializeComponent();
            BindingContext = new CommentsViewModel();
        }
    }
}
