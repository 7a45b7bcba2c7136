/*
 * Drives a signed-in simulated phone through the Reports menu and checks each filter page as plain
 * screen text. It also checks the values a filter hands to the report page it opens, and how
 * ReportFilterViewModel sets up its first choices. Screens are the strings returned by Send and
 * Tap. Pickers are set with "pick", an address from Find and the option index shown in
 * parentheses. The apply test hooks Shell navigation so that the report page's binding context
 * becomes a local Report object, whose Filter it then reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CRM.Models;
using CRM.ViewModels;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace CRM.Tests
{
    /// <summary>The Reports menu and its two filters.</summary>
    public class ReportFilterTests
    {
        /// <summary>
        /// Reads the menu's number for Reports from the "(n) Reports" entry and sends "menu n",
        /// returning the Reports screen.
        /// </summary>
        static string OpenReports(PhoneDevice phone) =>
            phone.Send("menu " + Regex.Match(phone.Send("menu"), @"\((\d+)\) Reports").Groups[1].Value);

        /// <summary>Stands for the report's view model: takes what the filter hands over.</summary>
        public class Report
        {
            /// <summary>
            /// Set when Apply navigates to a report page whose binding context the test has
            /// replaced with this object; the assertions read it after each Apply.
            /// </summary>
            public VendorReportFilter Filter { get; set; }
        }

        [Fact]
        public void TheMenuOpensEachFilter()
        {
            var phone = Start.SignedIn("ana");

            var screen = OpenReports(phone);
            Assert.Contains("NOTICE: USER: 101 REG: 10", screen);

            screen = phone.Tap("button: Sales");
            Assert.Contains("== ReportFilterPage", screen);
            Assert.Contains("label: Report summary", screen);
            Assert.Contains("picker: -  (0) Admin CRM (1) Alberto Ruiz (2) Ana López", screen);
            Assert.Contains("picker [Region]: Chihuahua  (0) Chihuahua (1) Mérida (2) Monterrey (3) Oaxaca", screen);
            Assert.Contains("picker [Market]: -  (0) Norte (1) Sur", screen);
            // The month picker starts on the current month and then lists the months again from
            // January, the same order the view model test checks below.
            Assert.Contains($"picker: {DateTime.Today.Month}  (0) {DateTime.Today.Month} (1) January", screen);
            Assert.Contains($"picker: {DateTime.Today.Year}  (0) {DateTime.Today.Year} (1) {DateTime.Today.Year - 1}", screen);
            // The line holding the previous year ends with 2000, so the year list runs down to
            // 2000.
            Assert.EndsWith("2000", screen.Split('\n').First(l => l.Contains($"(1) {DateTime.Today.Year - 1}")).TrimEnd());

            // Going back to the Reports menu before each tap makes every button open a fresh
            // filter page.
            phone.Send("back");
            screen = phone.Tap("button: Wallet");
            Assert.Contains("== ReportFilterWalletPage \"Wallet\"", screen);
            Assert.Contains("label: Report summary", screen);
            Assert.Contains("picker [Market]: Norte  (0) Norte (1) Sur", screen);

            phone.Send("back");
            // Wallet by region and Sales Work reuse the same ReportFilterPage as Sales.
            Assert.Contains("== ReportFilterPage", phone.Tap("button: Wallet by region"));
            phone.Send("back");
            Assert.Contains("== ReportFilterPage", phone.Tap("button: Sales Work"));
        }

        [Fact]
        public void WalletByRegionIsHiddenFromAnAdministrator()
        {
            var screen = OpenReports(Start.SignedIn("admin"));

            // An administrator still gets Sales Work, so only the one button is hidden.
            Assert.Contains("button: Sales Work", screen);
            Assert.DoesNotContain("Wallet by region", screen);
        }

        [Fact]
        public void ApplyClosesTheFilterAndHandsTheChosenValuesToTheReport()
        {
            var phone = Start.SignedIn("ana");
            var report = new Report();
            // Only locations ending in REPORTPAGE swap the context, which lets the filter's
            // hand-off land in report and not in the page's own view model.
            EventHandler<ShellNavigatedEventArgs> shown = (s, e) =>
            {
                if (e.Current.Location.OriginalString.EndsWith("REPORTPAGE"))
                    Shell.Current.CurrentPage.BindingContext = report;
            };
            Shell.Current.Navigated += shown;
            try
            {
                OpenReports(phone);
                phone.Tap("button: Sales");
                // Vendor index 2 is Ana López in the list checked above, handed over as "101".
                // Region 1 is Mérida ("21") and market 1 is Sur ("2").
                phone.Send("pick " + phone.Find("picker:") + " 2");
                phone.Send("pick " + phone.Find("picker [Region]") + " 1");
                phone.Send("pick " + phone.Find("picker [Market]") + " 1");
                // The second plain picker is the month, where index 3 counts past the leading
                // current month, giving March (3). The third is the year, where index 1 is the
                // previous year.
                phone.Send("pick " + phone.Find("picker:", 2) + " 3");
                phone.Send("pick " + phone.Find("picker:", 3) + " 1");

                var screen = phone.Tap("button: Apply");
                Assert.Contains("== SalesReportPage  [//ReportsPage/RESUMEREPORTPAGE]", screen);
                var f = report.Filter;
                Assert.Equal((3, DateTime.Today.Year - 1, "101", "21", "2", "M02"), (f.Month, f.Year, f.VendorId, f.RegionId, f.MarketId, f.SubmissionId));

                phone.Send("back");
                phone.Tap("button: Sales Work");
                Assert.Contains("[//ReportsPage/SALESWORKREPORTPAGE]", phone.Tap("button: Apply"));
                f = report.Filter;
                // With nothing picked, Sales Work hands over the current month and year, the first
                // region and empty vendor and market.
                Assert.Equal((DateTime.Today.Month, DateTime.Today.Year, "", "11", ""), (f.Month, f.Year, f.VendorId, f.RegionId, f.MarketId));

                phone.Send("back");
                phone.Tap("button: Wallet");
                Assert.Contains("== WalletByRegionPage  [//ReportsPage/SALESWALLETREPORTPAGE]", phone.Tap("button: Apply"));
                f = report.Filter;
                // Wallet starts with Norte chosen, so its market comes as "1" where Sales Work's
                // came empty.
                Assert.Equal((DateTime.Today.Month, DateTime.Today.Year, "", "11", "1"), (f.Month, f.Year, f.VendorId, f.RegionId, f.MarketId));
            }
            finally
            {
                // Detached in finally so later tests on the shared Shell are not rebound.
                Shell.Current.Navigated -= shown;
            }
        }

        [Fact]
        public void TheFilterStartsOnTheCurrentMonthAndHidesASingleRegionAndMarket()
        {
            Start.Phone(out _);
            var region = new DBRegion { RegionId = 10, RegionDesc = "Monterrey" };
            var norte = new DBMarket { MarketId = 1, MarketDesc = "Norte" };
            var sur = new DBMarket { MarketId = 2, MarketDesc = "Sur" };

            var single = new ReportFilterViewModel(null, "SALESREPORTPAGE", new List<DBVendor>(), new List<DBRegion> { region }, new List<DBMarket> { norte });
            // Months holds the current month followed by 1 through 12, thirteen entries in all.
            Assert.Equal(new[] { DateTime.Today.Month }.Concat(Enumerable.Range(1, 12)), single.Months.Select(m => m.Value));
            // One region and one market hide both pickers and choose the only market.
            Assert.Equal((false, false, norte), (single.RegionsVisible, single.MarketsVisible, single.SelectedMarket));

            var two = new ReportFilterViewModel(null, "SALESREPORTPAGE", new List<DBVendor>(), new List<DBRegion> { region }, new List<DBMarket> { sur, norte });
            // A second market shows both pickers, keeps the only region chosen and leaves the
            // market unchosen.
            Assert.Equal((true, true, region, null), (two.RegionsVisible, two.MarketsVisible, two.SelectedRegion, two.SelectedMarket));
        }
    }
}
