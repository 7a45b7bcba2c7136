/*
 * These tests open the promotions page by route on a signed-in phone and check its rows, the
 * search filter and the detail page. One test opens the detail route with a non-numeric ItemId and
 * expects an alert and a log entry.
 */
using System;
using System.Linq;
using CRM.Models;
using CRM.Services;
using Xunit;

namespace CRM.Tests
{
    /// <summary>The promotions list, its search and a promotion's detail.</summary>
    public class PromotionTests
    {
        /// <summary>
        /// This returns the screen line of list row n by its ".n: " marker. Single fails if no line
        /// matches or if more than one does.
        /// </summary>
        static string Row(string screen, int n) => screen.Split('\n').Single(l => l.Contains($".{n}: "));

        [Fact]
        public void PromotionsShowNewestFirstWithTemplatesInThisMonthAndWalletLinks()
        {
            var phone = Start.SignedIn("ana");

            var screen = phone.Send("go //PromoPage");

            // The expected dates for row 1 are computed from the current month. For example, in a
            // 30-day month the row runs from the 5th to the 30th.
            var now = DateTime.Now;
            Assert.Contains("list (4 rows)", screen);
            Assert.Contains($"Promoción del mes | Promotion of the month | Promoção do mês | {now:yyyy-MM}-05 | {now:yyyy-MM}-{DateTime.DaysInMonth(now.Year, now.Month)}", Row(screen, 1));
            Assert.Contains("10% off 4-inch pipe", Row(screen, 2));
            Assert.Contains("A free valve", Row(screen, 3));
            // Row 4 ends with a wallet download link that carries the signed-in user's number,
            // 101.
            Assert.EndsWith("| https://apps.sales-portal.example/download/wallet/W207/101", Row(screen, 4));
        }

        [Fact]
        public void TypingFiltersThePromotionsAndClearingShowsAll()
        {
            var phone = Start.SignedIn("ana");
            phone.Send("go //PromoPage");

            var screen = phone.Type("search", "valve");
            Assert.Contains("list (1 rows)", screen);
            Assert.Contains("A free valve", screen);
            // An empty search string shows all four rows again.
            Assert.Contains("list (4 rows)", phone.Type("search", ""));
        }

        [Fact]
        public void TheDetailShowsTheGalleryImageOrThePlaceholderAndANonNumericIdAlerts()
        {
            var phone = Start.SignedIn("ana");
            phone.Send("go //PromoPage");

            var screen = phone.Send("tap " + phone.Find("list") + ".2");
            Assert.Contains("== PromoDetailPage", screen);
            // The byte counts of the two images tell the gallery image and the placeholder apart.
            Assert.Contains("image: 73 bytes", screen);
            Assert.Contains("label: 10% off 4-inch pipe", screen);
            Assert.Contains("label: https://www.company.example/news/promotion-enjoy.aspx", screen);
            Assert.Contains("== PromoPage", phone.Tap("button: Close"));

            screen = phone.Send("tap " + phone.Find("list") + ".3");
            Assert.Contains("image: 69 bytes", screen);
            Assert.Contains("label: https://www.company.example/news/promotion-press.aspx", screen);

            // "abc" cannot be read as a number. The page raises an error alert and writes a log
            // row whose module is the detail view model.
            screen = phone.Send("go //PromoPage/PromoDetailPage?ItemId=abc");
            Assert.Contains("ALERT: Error", screen);
            Assert.Contains(DBHelper.Database.Connection.Table<DBLog>().ToList(), l => l.Modulo == "PromoDetailViewModel.cs");
        }
    }
}
