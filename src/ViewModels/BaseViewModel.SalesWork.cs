using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Controls;
using CRM.Helpers;
using CRM.Models;
using CRM.Resx;
using CRM.Services;
using Microcharts;
using SkiaSharp;
using Xamarin.Essentials;

namespace CRM.ViewModels
{
    public partial class BaseViewModel
    {
        /// <summary>
        /// The colours of prospects, quotes and not interested in the sales-work charts.
        /// </summary>
        static readonly SKColor[] SalesWorkColors = { SKColor.Parse("#3C8DBC"), SKColor.Parse("#B0D56A"), SKColor.Parse("#E5534B") };

        string selectedTab;

        /// <summary>
        /// The report's chosen tab (a year in the sales-work report).
        /// </summary>
        public string SelectedTab
        {
            get => selectedTab;
            set => SetProperty(ref selectedTab, value);
        }

        /// <summary>
        /// Runs the action on the main thread, where bound properties change, when the data is to
        /// be loaded again.
        /// </summary>
        protected Task LoadData(bool reload, Action action)
        {
            return reload ? MainThread.InvokeOnMainThreadAsync(action) : Task.CompletedTask;
        }

        /// <summary>
        /// Downloads the sales work of the report (every vendor's, the user's region's or the
        /// user's market's) for the tab's year (the report year without one), each month's old
        /// rows removed first, then shows it. Without clear, a year already stored is shown as it is.
        /// </summary>
        protected async Task GetDataWalletAsync(string report, string tab = null, bool clear = true)
        {
            var db = DBHelper.Database;
            int year = int.TryParse(tab ?? SelectedTab, out var y) ? y : WalletOptions.MinYear() + 1;
            if (clear || db.Connection.Table<DBSalesWorkYear>().Where(r => r.Year == year).Count() == 0)
            {
                string user = Settings.UserName, password = Settings.UserPass;
                string region = Settings.UserRegionId.ToString(), market = Settings.UserMarketId.ToString();
                for (int month = 1; month <= 12; month++)
                {
                    List<WSSalesWorkYear> rows;
                    if (report == Constants.ReportSalesByRegion)
                    {
                        rows = await WebService.GetSalesWorkYears(user, password, year, month, region);
                        db.ClearSalesWorkYearRegion(year, month, region);
                    }
                    else if (report == Constants.ReportSalesByMarket)
                    {
                        rows = await WebService.GetSalesWorkYearsByMarket(user, password, year, month, market);
                        db.ClearSalesWorkYearMarket(year, month, market);
                    }
                    else
                    {
                        rows = await WebService.GetSalesWorkYears(user, password, year, month);
                        db.ClearSalesWorkYearMonth(year, month);
                    }
                    db.AddSalesWorkYear(rows);
                }
            }
            ShowSalesWork(year);
        }

        /// <summary>
        /// Shows the stored sales work of the year; the report view models fill their lists here.
        /// </summary>
        protected virtual void ShowSalesWork(int year)
        {
        }

        /// <summary>
        /// Prospects, quotes and not interested month by month: a group of three bars a month.
        /// </summary>
        protected Chart CreateMultiBarLineChart(List<DBSalesWorkYear> rows)
        {
            var months = rows.GroupBy(r => r.CreationDate).OrderBy(g => g.Key).ToList();
            Series Line(Func<DBSalesWorkYear, int> value, SKColor color) => new Series(months.Select(g => new ChartEntry
            {
                Label = g.Key.ToString("MMM"),
                Value = g.Sum(value),
                ValueLabel = g.Sum(value).ToString("N0"),
                Color = color,
                TextColor = color
            }));
            return new MultiBarLineChart
            {
                Series = new List<Series> { Line(r => r.QualifiedProspecs, SalesWorkColors[0]), Line(r => r.Quotes, SalesWorkColors[1]), Line(r => r.NotInterested, SalesWorkColors[2]) }
            };
        }

        /// <summary>
        /// The totals of prospects, quotes and not interested, a bar each.
        /// </summary>
        protected Chart CreateWalletChart(List<DBWallet> rows)
        {
            ChartEntry Bar(string label, int value, SKColor color) => new ChartEntry { Label = label, Value = value, ValueLabel = value.ToString("N0"), Color = color };
            return new BarChart
            {
                Entries = new List<ChartEntry>
                {
                    Bar(CurrentLanguage.dict.Prospects, rows.Sum(r => r.QualifiedProspecs), SalesWorkColors[0]),
                    Bar(CurrentLanguage.dict.Quotes, rows.Sum(r => r.Quotes), SalesWorkColors[1]),
                    Bar(BaseTextResources.NotInterested, rows.Sum(r => r.NotInterested), SalesWorkColors[2])
                }
            };
        }
    }
}
