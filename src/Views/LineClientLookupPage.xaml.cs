using System;
using CRM.Models;
using CRM.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRM.Views
{
    /// <summary>
    /// The stored lines to pick one from; the pick goes back with its name (LineName).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LineClientLookupPage : ContentPage
    {
        public LineClientLookupPage()
        {
            InitializeComponent();
            lines.ItemsSource = new DataStore().GetCatalog<DBLine>();
        }

        async void OnLineTapped(object sender, ItemTappedEventArgs e)
        {
            await Shell.Current.GoToAsync($"..?LineName={Uri.EscapeDataString(((DBLine)e.Item).Description)}");
        }
    }
}
