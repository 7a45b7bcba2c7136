/*
 * Drives a simulated phone through the client wallet, the wallet by region report and their detail
 * pages with text commands, and asserts on the screen text each command returns. Some tests skip
 * the screens and build view models directly, so the session set by Start.SignedIn must exist
 * first. The chart helpers read the report's view model from Shell.Current, so they only work
 * while the current page is bound to a WalletByRegionViewModel.
 */
using System.IO;
using System.Linq;
using CRM.Controls;
using CRM.Core.Logic;
using CRM.ViewModels;
using Phone;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace CRM.Tests
{
    /// <summary>The client wallet, the wallet by region report and their detail screens.</summary>
    public class WalletTests
    {
        /// <summary>The wallet report as the manager opens it: Reports, Wallet, Apply (Chihuahua, Norte).</summary>
        static PhoneDevice WalletReport()
        {
            var phone = Start.SignedIn("diego");
            phone.Menu("Reports");
            phone.Tap("button: Wallet");
            phone.Tap("button: Apply");
            return phone;
        }

        /// <summary>
        /// The cast throws if the current page is bound to any other view model, such as after a
        /// detail page opens.
        /// </summary>
        static MultiBarStackChart Chart() => ((WalletByRegionViewModel)Shell.Current.CurrentPage.BindingContext).MultiBarChartRegion;

        /// <summary>
        /// These are the bar labels of the first entry group, the slots of the selected tab, for
        /// example { "Norte" } after the report's second tab row is tapped.
        /// </summary>
        static string[] Slots() => Chart().MultiBarEntries.First().Select(e => e.Label).ToArray();

        /// <summary>
        /// The chart is drawn into an offscreen bitmap and its raw bytes are returned, so two
        /// charts can be compared byte for byte.
        /// </summary>
        static byte[] Pixels(Microcharts.Chart chart, int width, int height)
        {
            using var bitmap = new SKBitmap(width, height);
            using var canvas = new SKCanvas(bitmap);
            chart.Draw(canvas, width, height);
            return bitmap.Bytes;
        }

        [Fact]
        public void TheClientWalletListsTheUsersClientsAndSearchesThem()
        {
            var phone = Start.SignedIn("ana");

            var screen = phone.Menu("Wallet");
            // The sync time changes on each run, so only its format is checked.
            Assert.Matches(@"label: Synced \d{4}-\d\d-\d\d \d\d:\d\d [AP]M", screen);
            // \S* allows an optional currency sign before the amount, and \d+ accepts whatever id
            // the screen gives the list.
            Assert.Matches(@"list \(3 rows\)\s+\d+\.1: Constructora del Valle \| \S*21,000\.00", screen);

            // The search ignores case: "llave" finds "Ferretería La Llave".
            Assert.Matches(@"list \(1 rows\)\s+\d+\.1: Ferretería La Llave", phone.Type("search", "llave"));
            Assert.Contains("label: No clients found", phone.Type("search", "zzz"));
        }

        [Fact]
        public void TheWalletSearchLooksInNameEmailPhoneMegaIdAndLine()
        {
            // Only the signed-in session is needed here; the returned phone is not used.
            Start.SignedIn("ana");
            var wallet = new ClientWalletViewModel();
            string[] Find(string text)
            {
                // Setting SearchText is enough to refilter Wallet.
                wallet.SearchText = text;
                return wallet.Wallet.Select(w => w.NAME).ToArray();
            }

            Assert.Equal(new[] { "Constructora del Valle" }, Find("VALLE"));
            Assert.Equal(new[] { "Materiales Sierra" }, Find("compras@materiales"));
            Assert.Equal(new[] { "Ferretería La Llave" }, Find("8181000003"));
            Assert.Equal(new[] { "Materiales Sierra" }, Find("700000002"));
            Assert.Equal(new[] { "Constructora del Valle" }, Find("ingeniería"));
        }

        [Fact]
        public void AClientsWalletOpensFromTheListAndCloses()
        {
            var phone = Start.SignedIn("ana");
            phone.Menu("Wallet");

            var screen = phone.Send($"tap {phone.Find("list")}.1");
            Assert.Contains("== WalletDetailClientPage \"Client wallet\"", screen);
            Assert.Contains("label: client: Constructora del Valle - 12345", screen);
            Assert.Contains("label: 15,000.00", screen);

            Assert.Contains("== ClientWalletPage", phone.Tap("button: Close"));
        }

        [Fact]
        public void TheWalletReportChartsTheRegionThenFollowsThePopupAndTheTabs()
        {
            var phone = WalletReport();
            var screen = phone.Screen;
            Assert.Contains("label: Chihuahua", screen);
            // This total is the sum of the four bars checked below: 135000 + 40500 + 9000 + 4500 =
            // 189000.
            Assert.Matches(@"label: \S*189,000\.00", screen);
            Assert.Equal(new[] { Labels.RegulliLabel, Labels.Monitorim, Labels.FWLMoreBucket, Labels.LongTermWriteOff }, Chart().LegendNames);
            Assert.Equal(new[] { 135000f, 40500f, 9000f, 4500f }, Chart().MultiBarEntries.Select(s => s.Single().Value));
            var png = Path.Combine(Path.GetTempPath(), "crm-wallet-chart.png");
            Assert.Contains("saved", phone.Send($"png {phone.Find("chart:")} {png}"));
            // Turned to portrait, the chart is drawn again at the new size, as a chart first drawn at it.
            var chart = Chart();
            // The copy has the same entries and layout settings but has never been drawn, so any
            // state left over from the first size would make the pixels differ.
            var fresh = new MultiBarStackChart { Entries = chart.Entries, InnerPadding = chart.InnerPadding, Margin = chart.Margin, LabelTextSize = chart.LabelTextSize, BarAreaAlpha = chart.BarAreaAlpha };
            Assert.True(Pixels(chart, 900, 1200).SequenceEqual(Pixels(fresh, 900, 1200)), "the turned chart keeps the first size's bars");

            // The report's first list holds its tabs, and ".2" taps its second row.
            phone.Send($"tap {phone.Find("list")}.2");
            Assert.Equal(new[] { "Norte" }, Slots());
            phone.Tap("toolbar: Filter");
            // This taps the second row of the filter popup, and nothing changes until Refresh
            // applies it.
            phone.Send("tap 1.2");
            Assert.Matches(@"label: Pending: \S*441,000\.00", phone.Tap("toolbar: Refresh"));
            Assert.Equal(new[] { "Sur" }, Slots());

            // Under the new filter, the first tab row charts two slots.
            phone.Send($"tap {phone.Find("list")}.1");
            Assert.Equal(new[] { "Mérida", "Oaxaca" }, Slots());
        }

        [Fact]
        public void ARowOfTheReportOpensItsDetailAndCloses()
        {
            var phone = WalletReport();

            // Find("list", 2) takes the second list on the page, which holds the report rows, not
            // the tabs.
            var screen = phone.Send($"tap {phone.Find("list", 2)}.1");
            Assert.Contains("== WalletDetailReport \"Wallet\"", screen);
            // The \d+ parts skip the element ids the screen prints between the labels.
            Assert.Matches(@"label: Hidráulica Chihuahua\s+\d+ label: Chihuahua\s+\d+ label: Norte\s+\d+ label: Regular\s+\d+ label: 60,000\.00", screen);

            Assert.Contains("== WalletByRegionPage", phone.Tap("button: Close"));
        }

        [Fact]
        public void TheDetailTakesTheRowOfItsItemTabRegionAndMarket()
        {
            Start.SignedIn("diego");
            WalletDetailReportViewModel Detail(string tab, string region)
            {
                var detail = new WalletDetailReportViewModel { ItemId = 4, CurrentTab = tab, RegionId = region, MarketId = "1" };
                detail.LoadData();
                return detail;
            }

            // Item 4 is found under region "11" and under "-1", but not under region "10" or the
            // MARKET tab, so the lookup depends on both the tab and the region.
            Assert.Equal("Hidráulica Chihuahua", Detail("REGION", "11").Wallet.ClienteName);
            Assert.Equal("Hidráulica Chihuahua", Detail("REGION", "-1").Wallet.ClienteName);
            Assert.Null(Detail("MARKET", "11").Wallet);
            Assert.Null(Detail("REGION", "10").Wallet);
        }
    }
}
