/*
 * Opens the Sales Work report for several sign-ins and checks its heading, pickers, list rows and
 * charts against the fake server's rows. Report signs in, goes to Reports and applies the Sales
 * Work filter unchanged, so every test starts from the default filter. Months gives how many of
 * the server's last six months fall in this year, which sets the expected row and chart-entry
 * counts. One test edits a server row and restores it. Another swaps Device.Info for a fixed
 * screen to check how height sets the chart size.
 */
using System;
using System.Globalization;
using System.Linq;
using CRM.Controls;
using CRM.ViewModels;
using Microcharts.Forms;
using Newtonsoft.Json.Linq;
using Phone;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace CRM.Tests
{
    /// <summary>The sales work report and its detail.</summary>
    public class SalesWorkReportTests
    {
        /// <summary>
        /// Taps Apply with the filter's first choices, so the report opens for the current month
        /// and year.
        /// </summary>
        static PhoneDevice Report(string user)
        {
            var phone = Start.SignedIn(user);
            phone.Menu("Reports");
            phone.Tap("button: Sales Work");
            phone.Tap("button: Apply");
            return phone;
        }

        /// <summary>The months of the server's rows (the last six) in this year.</summary>
        static int Months => Enumerable.Range(-5, 6).Count(o => DateTime.Today.AddMonths(o).Year == DateTime.Today.Year);

        [Theory]
        [InlineData("diego", 3, "Ana López", "Ana López (1) Alberto Ruiz (2) Carla Díaz")]
        [InlineData("elena", 1, "Monterrey", "Monterrey (1) Chihuahua")]
        [InlineData("fer", 1, "Oaxaca", "Oaxaca (1) Mérida")]
        [InlineData("gabi", 1, "Sur", null)]
        public void EachRoleSeesItsSalesWorkByMonth(string user, int rowsAMonth, string firstRow, string picker)
        {
            var screen = Report(user).Screen;

            var today = DateTime.Today;
            Assert.Contains("== SalesWorkReportPage  [//ReportsPage/SALESWORKREPORTPAGE]", screen);
            Assert.Contains($"button: {today.Year - 1}", screen);
            if (picker != null)
                Assert.Contains($"picker: -  (0) {picker}", screen);
            Assert.Contains($"label: {CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(today.Month)} {today.Year}", screen);
            Assert.Matches(@"label: Prospects [\d,]+ · Quotes [\d,]+ · Not interested [\d,]+", screen);
            // The first row is the earliest month of this year. In March, Months is 3 and
            // AddMonths(-2) gives January.
            Assert.Matches($@"list \({rowsAMonth * Months} rows\)\s+\d+\.1: {firstRow} \| {today.AddMonths(1 - Months):MMMM} \|", screen);
            var page = (ContentPage)Shell.Current.CurrentPage;
            // The chart checked follows the role: vendors for diego, markets for gabi and regions
            // for the rest.
            var chart = (MultiBarLineChart)page.FindByName<ChartView>(user == "diego" ? "chartVendorView" : user == "gabi" ? "chartMarketView" : "chartRegionView").Chart;
            // Each of the three series carries one entry per month of this year.
            Assert.Equal(new[] { Months, Months, Months }, chart.Series.Select(s => s.Entries.Count));
            Assert.Equal(3, ((SalesWorkReportViewModel)page.BindingContext).PieChart.Entries.Count());
        }

        [Fact]
        public void AYearTabAPickedRegionAndTheMarketFilterReload()
        {
            var phone = Report("elena");

            var screen = phone.Tap($"button: {DateTime.Today.Year - 1}");
            Assert.Matches($@"label: \w+ {DateTime.Today.Year - 1}\n", screen);
            // The previous-year tab relabels the heading and still lists Monterrey first.
            Assert.Matches(@"list \(\d+ rows\)\s+\d+\.1: Monterrey \|", screen);

            // Picking index 1 (Chihuahua) reloads the list with that region only.
            screen = phone.Send("pick " + phone.Find("picker:") + " 1");
            Assert.Matches(@"list \(\d+ rows\)\s+\d+\.1: Chihuahua \|", screen);
            Assert.DoesNotContain("Monterrey |", screen);

            phone.Tap("button: Apply");
            var market = (MultiBarLineChart)((ContentPage)Shell.Current.CurrentPage).FindByName<ChartView>("chartMarketView").Chart;
            Assert.NotEmpty(market.Series.First().Entries);
        }

        [Fact]
        public void APickedVendorIsDownloadedAgainAndARowOpensItsProspectsAndQuotes()
        {
            var phone = Report("diego");
            // Carla Díaz (not of the manager's market) has a new prospect on the service.
            var row = (JObject)Start.Server.Data["salesWorkYears"].First(r => (string)r["RecordNum"] == "0000109" && (int)r["Month"] == DateTime.Today.Month && (int)r["Year"] == DateTime.Today.Year);
            // Changed on the server before picking, so the new value can only appear if the pick
            // downloads again.
            row["Volumn"] = 141;
            try
            {
                // Carla Díaz's current month is her row number Months, the last of the year so
                // far.
                Assert.Matches($@"\d+\.{Months}: Carla Díaz \| {DateTime.Today:MMMM} \| 141 \|", phone.Send("pick " + phone.Find("picker:") + " 2"));
            }
            finally
            {
                // Restored in finally so other tests see the server's usual value.
                row["Volumn"] = 140;
            }

            // Picks Alberto Ruiz, whose first row opens the detail.
            phone.Send("pick " + phone.Find("picker:") + " 1");

            var screen = phone.Send("tap " + phone.Find("list") + ".1");
            Assert.Contains("== SalesWorkDetailPage", screen);
            screen = phone.Tap("button: PROSPECT");
            // The detail's PROSPECT and QUOTE tabs each list one row per month of this year.
            Assert.Matches($@"list \({Months} rows\)\s+\d+\.1: Hidráulica Chihuahua \| Alberto Ruiz \|", screen);
            screen = phone.Tap("button: QUOTE");
            Assert.Matches($@"list \({Months} rows\)\s+\d+\.1: Riegos del Norte \| Alberto Ruiz \|", screen);

            Assert.Contains("== SalesWorkReportPage", phone.Tap("button: Close"));
        }

        /// <summary>
        /// A device with a fixed width of 360 and the given height at scale 1, so scaled and pixel
        /// sizes agree.
        /// </summary>
        sealed class Screen : DeviceInfo
        {
            readonly double height;
            public Screen(double height) => this.height = height;
            public override Size PixelScreenSize => new Size(360, height);
            public override Size ScaledScreenSize => new Size(360, height);
            public override double ScalingFactor => 1;
        }

        [Fact]
        public void TheScreenHeightGivesTheChartSize()
        {
            Start.Phone(out _);
            var savedInfo = Device.Info;
            try
            {
                // Each screen height maps to the chart's (DynamicHeight, DynamicWidth): 900 gives
                // 300 by 500, 640 gives 200 by 400 and 500 gives 150 by 300.
                foreach (var (height, size) in new[] { (900, (300, 500)), (640, (200, 400)), (500, (150, 300)) })
                {
                    Device.Info = new Screen(height);
                    // Each view model gets three fresh chart views, so no size is carried over
                    // from the last height.
                    ChartView View() => new ChartView { Chart = new MultiBarLineChart() };
                    var vm = new SalesWorkReportViewModel(View(), View(), View());
                    Assert.Equal(size, (vm.DynamicHeight, vm.DynamicWidth));
                }
            }
            finally
            {
                // Restores the saved device info so later tests do not run on the fake screen.
                Device.Info = savedInfo;
            }
        }
    }
}
