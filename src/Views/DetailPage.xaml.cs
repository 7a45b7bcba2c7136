/*
 * Binds the item detail screen to a new EditItemViewModel, forwards each appearance of the page to
 * it, and passes a chosen close status, with the page's scroll view, to it.
 */
using System;
using CRM.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPage : ContentPage
    {
        readonly EditItemViewModel viewModel;

        public DetailPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new EditItemViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs after the base call on every appearance, not only the first, so the view model
            // refreshes whenever the page returns to view.
            viewModel.OnAppearing();
        }

        void OnCloseStatusChanged(object sender, EventArgs e)
        {
            // With no selected item the pattern match fails, so the view model is never called
            // with a null status.
            if (((Picker)sender).SelectedItem is object status)
                viewModel.CloseStatus_SelectedIndexChanged(status, e, scroll);
        }
    }
}
