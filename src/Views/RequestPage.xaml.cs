/*
 * Binds the screen to a new NewItemViewModel and passes close status changes, together with the
 * page's scroll view, to it.
 */
using System;
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// The new-opportunity screen.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestPage : ContentPage
    {
        readonly NewItemViewModel viewModel;

        public RequestPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new NewItemViewModel();
        }

        void OnCloseStatusChanged(object sender, EventArgs e)
        {
            // The picker itself is passed rather than its selected item, so the view model gets
            // the change even when nothing is selected.
            viewModel.CloseStatus_SelectedIndexChanged(sender, e, scroll);
        }
    }
}
