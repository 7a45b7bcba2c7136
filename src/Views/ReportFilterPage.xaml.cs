/*
 * Builds a report filter popup. One constructor binds a given view model; the other fills pickers
 * in code for a report tab: tab 0 lists vendors after a by-team entry, and tabs 2 and 4 list
 * regions and, when markets are given, unlinked markets after a by-region entry. Tab 1 and any
 * other number add nothing.
 */
using CRM.Models;
using CRM.Resx;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.UI.Views;
using CRM.SData;
using CRM.ViewModels;

namespace CRM.Views
{
    public partial class ReportFilterPage : Popup
    {
        public ReportFilterPage(ReportFilterViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        public ReportFilterPage(string tab, List<DBVendor> vendors, List<DBRegion> regions, List<DBMarket> markets)
        {
            InitializeComponent();

            // A null or empty vendor list is replaced by every vendor in the database, whatever
            // the tab.
            if(vendors == null || vendors.Count == 0)
            {
                vendors = SqlService.GetVendor().ToList();
            }

            // int.Parse throws when the tab is not a number.
            switch (int.Parse(tab))
            {
                case 0:
                    // The by-team entry sits at index 0, so vendor k appears at index k+1 and the
                    // initial selection is the whole team.
                    vendorPicker.Items.Add(AppResources.ByTeam);
                    foreach (var item in vendors)
                    {
                        vendorPicker.Items.Add(item.NAME);
                    }

                    if(vendorPicker.Items.Count > 0)
                        vendorPicker.SelectedIndex = 0;
                    break;

                case 1:
                    break;

                case 2:
                    foreach (var item in regions)
                    {
                        regionPicker.Items.Add(item.NAME);
                    }

                    // The saved default region is used as a position, so it must fall within this
                    // list.
                    if (regionPicker.Items.Count > 0)
                        regionPicker.SelectedIndex = Settings.DefaultRegion;

                    if (markets != null)
                    {
                        marketPicker.Items.Add(AppResources.ByRegion);
                        foreach (var item in markets)
                        {
                            // Only markets with LINKED equal to 0 are listed, so picker positions
                            // differ from positions in markets.
                            if(item.LINKED == 0)
                                marketPicker.Items.Add(item.NAME);
                        }

                        if (marketPicker.Items.Count > 0)
                            marketPicker.SelectedIndex = Settings.DefaultMarket;

                        // Tab 2 removes the chain chart segment only when markets are given.
                        segmentedControl.Children.Remove(sgChainChartCount);
                    }
                    break;

                case 4:
                    foreach (var item in regions)
                    {
                        regionPicker.Items.Add(item.NAME);
                    }

                    if (regionPicker.Items.Count > 0)
                        regionPicker.SelectedIndex = Settings.DefaultRegion;

                    if (markets != null)
                    {
                        marketPicker.Items.Add(AppResources.ByRegion);
                        foreach (var item in markets)
                        {
                            if (item.LINKED == 0)
                                marketPicker.Items.Add(item.NAME);
                        }

                        // Unlike tab 2, tab 4 always starts on the by-region entry, not on the
                        // saved default market.
                        if (marketPicker.Items.Count > 0)
                            marketPicker.SelectedIndex = 0;
                    }
                    break;
            }
        }
    }
}
