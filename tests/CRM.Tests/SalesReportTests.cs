/*
 * These tests open the sales summary report through its filter as different users, then check the
 * labels, the tabs and the Microcharts charts read straight from the current Shell page. Apply
 * sets the vendor, region, market and month pickers by index and taps Apply. Expected entry counts
 * come from the months of the server's rows that fall in the current year, with two entries per
 * month: goal, then sales.
 */
using System;
using System.Linq;
using CRM.Controls;
using CRM.Models;
using CRM.Services;
using Microcharts.Forms;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace CRM.Tests
{
    /// <summary>The summary report: goal against sales by client, vendor, region and market.</summary>
    public class SalesReportTests
    {
        /// <summary>Signs in, opens the report from the filter with the vendor, region and market at those places.</summary>
        static PhoneDevice Report(string user, int vendor, int region, int market) => Apply(Start.SignedIn(user), vendor, region, market);

        /// <summary>Opens the report from a new filter, with the month at that place (0: the current one).</summary>
        static PhoneDevice Apply(PhoneDevice phone, int vendor, int region, int market, int month = 0)
        {
            phone.Menu("Reports");
            phone.Tap("button: Sales");
            // The first element whose line contains "picker:" is the vendor picker. The month
            // picker is found by its "(1) January" option, so index m selects month m and index 0
            // selects the current month.
            phone.Send("pick " + phone.Find("picker:") + " " + vendor);
            phone.Send("pick " + phone.Find("picker [Region]") + " " + region);
            phone.Send("pick " + phone.Find("picker [Market]") + " " + market);
            phone.Send("pick " + phone.Find("(1) January") + " " + month);
            phone.Tap("button: Apply");
            return phone;
        }

        /// <summary>
        /// This finds the ChartView by name on the current Shell page. It throws if that page is
        /// not a ContentPage or has no view of that name.
        /// </summary>
        static Microcharts.Chart Chart(string name) => ((ContentPage)Shell.Current.CurrentPage).FindByName<ChartView>(name).Chart;

        /// <summary>The months of the server's rows (the last six) in this year.</summary>
        static DateTime[] ServerMonths => Enumerable.Range(-5, 6).Select(o => DateTime.Today.AddMonths(o)).Where(d => d.Year == DateTime.Today.Year).ToArray();

        /// <summary>
        /// ServerMonths keeps only the months of this year. In March the offsets -5 to 0 reach back
        /// into last year and leave January to March, so Months has three abbreviated labels in the
        /// current culture.
        /// </summary>
        static string[] Months => ServerMonths.Select(d => d.ToString("MMM")).ToArray();

        /// <summary>
        /// Each data row gives the user, the vendor, region and market indexes, and the expected
        /// wallet label and subtitle.
        /// </summary>
        [Theory]
        [InlineData("hugo", 2, 2, 0, "Constructora del Valle", "by Ana López")]
        [InlineData("ines", 1, 0, 0, "Inés Mora", "by Alberto Ruiz")]
        [InlineData("juan", 3, 3, 1, "Juan Cruz", "by Carla Díaz")]
        public void EachRoleSeesItsOwnRowsAndWalletUpToTheFiltersMonth(string user, int vendor, int region, int market, string wallet, string subtitle)
        {
            var phone = Report(user, vendor, region, market);
            // Hugo's report shows a single chart and needs the VENDOR tab to show the vendor view.
            // The other users see three charts at once.
            if (user == "hugo")
                phone.Tap("button: VENDOR");

            var screen = phone.Screen;
            Assert.Contains("== SalesReportPage  [//ReportsPage/RESUMEREPORTPAGE]", screen);
            Assert.Contains("label: " + wallet, screen);
            Assert.Contains($"label: Distributor sale in {DateTime.Today.Year} {subtitle}", screen);
            Assert.Contains($"chart: MultiBarLineChart ({Months.Length * 2} entries)", screen);
            Assert.Equal(user == "hugo" ? 1 : 3, screen.Split('\n').Count(l => l.Contains("chart:")));

            // The filter's month index is the current month minus two, but at least 1. In May it
            // is 3: ServerMonths holds January to May, and the three months up to March give 6
            // entries per chart.
            var month = Math.Max(1, DateTime.Today.Month - 2);
            screen = Apply(phone, vendor, region, market, month).Screen;
            if (user == "hugo")
                screen = phone.Tap("button: VENDOR");
            var entries = ServerMonths.Count(d => d.Month <= month) * 2;
            // Every chart on the screen has to be cut at the filter's month, not only the first
            // one.
            Assert.All(screen.Split('\n').Where(l => l.Contains("chart:")), l => Assert.Contains($"({entries} entries)", l));
        }

        [Fact]
        public void ATabShowsItsChartOnly()
        {
            var phone = Report("hugo", 2, 2, 0);

            // The MARKET tab names the market in its subtitle, adds a market picker and shows
            // exactly one MultiBarChart.
            var screen = phone.Tap("button: MARKET");
            Assert.Contains($"label: Distributor sale in {DateTime.Today.Year} in Norte", screen);
            Assert.Contains("picker: -  (0) Norte (1) Sur", screen);
            Assert.Single(screen.Split('\n'), l => l.Contains("chart: MultiBarChart"));

            screen = phone.Tap("button: CLIENT");
            // The CLIENT tab drops the market picker and the market name.
            Assert.DoesNotContain("Norte", screen);
            Assert.Contains($"chart: MultiBarChart ({Months.Length * 2} entries)", screen);
        }

        [Fact]
        public void EachMonthIsAGoalAndSalesPairAndEachPickedVendorNarrowsItsChart()
        {
            var phone = Report("hugo", 2, 2, 0);
            phone.Tap("button: CLIENT");

            // Entries alternate goal and sales. Even indexes carry the month label and odd ones
            // none, and the first pair shows the goal color and then the sales color.
            var client = Chart("chartClientView").Entries.ToList();
            Assert.Equal(Months, client.Where((e, i) => i % 2 == 0).Select(e => e.Label));
            Assert.All(client.Where((e, i) => i % 2 == 1), e => Assert.Null(e.Label));
            // These are the value labels of the last month's goal and sales entries, exactly as
            // the chart formats them.
            Assert.Equal(new[] { "$53,335.00", "$ 54,401.00" }, client.TakeLast(2).Select(e => e.ValueLabel));
            Assert.Equal((AppSettings.Colors.ChartGoalColor, AppSettings.Colors.ChartSalesColor), (client[0].Color, client[1].Color));

            phone.Tap("button: VENDOR");
            Assert.Equal(160004f, Chart("chartVendorView").MaxValue);
            // Picking vendor index 1 and syncing reloads the report for that vendor.
            phone.Send("pick " + phone.Find("picker:") + " 1");
            var screen = phone.Tap("toolbar: Sync");
            Assert.Contains("by Alberto Ruiz", screen);
            var vendor = (MultiBarLineChart)Chart("chartVendorView");
            // TakeLast(2).First() is the last month's goal entry.
            Assert.Equal(110000f, vendor.Entries.TakeLast(2).First().Value);
            // The total sums the last Months.Length monthly sales. With three months that is
            // 73,800 + 86,000 + 98,999 = 258,799, formatted with N2 in the current culture.
            var total = new[] { 42000, 51800, 62399, 73800, 86000, 98999 }.TakeLast(Months.Length).Sum();
            Assert.Equal($"TOTAL - ${total:N2}", vendor.SeriesLine[0].Entries[1].Label);

            // Without a sync, switching to another tab and back is enough for the vendor subtitle
            // to follow the new pick.
            phone.Send("pick " + phone.Find("picker:") + " 2");
            phone.Tap("button: CLIENT");
            Assert.Contains("by Ana López", phone.Tap("button: VENDOR"));
        }

        [Fact]
        public void AFilterWithNoRowsOfTheRoleIsLoggedNotACrashAndOneWithNoClientRowsShowsTheRest()
        {
            var phone = Report("hugo", 3, 3, 1);

            // For this filter the REGION tab logs a NullReferenceException, with its type name in
            // Titulo, and shows no crash screen.
            var screen = phone.Tap("button: REGION");
            Assert.DoesNotContain("CRASH", screen);
            Assert.Contains(DBHelper.Database.Connection.Table<DBLog>().ToList(), l => l.Titulo == nameof(NullReferenceException));

            // Alberto Ruiz has no client rows of the distributor; its region's vendors have theirs.
            Apply(phone, 1, 2, 0);
            screen = phone.Tap("button: VENDOR");
            // The vendor view still shows a date label, two digits, two digits and four digits
            // followed by a space, and one entry pair per month.
            Assert.Matches(@"label: \d\d/\d\d/\d{4} ", screen);
            Assert.Contains($"chart: MultiBarLineChart ({Months.Length * 2} entries)", screen);
        }
    }
}
