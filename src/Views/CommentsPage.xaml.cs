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
        /// The XAML contains only an empty StackLayout, so the page renders blank.
        /// </summary>
        public CommentsPage()
        {
            InitializeComponent();
        }
    }
}
