
using CRM.Controls;
using CRM.Models;
using CRM.ViewModels;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientWalletPage : ContentPage
    {
        /// <summary>
        /// The XAML binds Items and IsBusy, but no BindingContext is assigned here.
        /// </summary>
        public ClientWalletPage()
        {
            InitializeComponent();
        }
    }
}
