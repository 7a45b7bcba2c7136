using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Models;
using CRM.Services;
using Xunit;

namespace CRM.Tests
{
    public class DataLayerTests
    {
        public DataLayerTests() => Start.NewPhoneData();

        static SQLite.SQLiteConnection Db => DBHelper.Database.Connection;

        [Fact]
        public async Task DownloadedCatalogsLandInTheirTables()
        {
            DBHelper.Database.AddClient(await WebService.GetClients("ana", "secret"));
            DBHelper.Database.AddRegion(await WebService.GetRegions("ana", "secret"));

            var clients = Db.Table<DBClient>().ToList();
            Assert.Equal(new[] { 12345, 12346, 12347 }, clients.Select(c => c.ClientId).OrderBy(i => i));
            Assert.All(clients, c => Assert.NotEqual(default, c.LastUpdate));
            Assert.Equal(4, Db.Table<DBRegion>().Count());
        }

        [Fact]
        public async Task AWrongPasswordGivesNoRows()
        {
            Assert.Empty(await WebService.GetClients("ana", "wrong"));
            Assert.Empty(await WebService.GetUserInformation("ana", "wrong"));
        }

        [Fact]
        public async Task UpdateSaleWorksChangesTheServersRow()
        {
            var work = new DBSaleWork { RecordNum = "0000102", ClientId = 12346, Contact = "Nuevo Contacto", Volumn = 95, Created = DateTime.Now };
            var row = Start.Server.Data["saleWorks"].First(s => (string)s["RecordNum"] == "0000102");
            var before = row.DeepClone();
            try
            {
                var results = await WebService.UpdateSaleWorks(new List<WSSaleWork> { work }, "ana", "secret");

                Assert.True(results.Single().UpdatedOK);
                Assert.Equal("0000102", results.Single().ReportNum);
                Assert.Equal("Nuevo Contacto", (string)row["Contact"]);
                Assert.Equal(95, (int)row["Volumn"]);
            }
            finally
            {
                row.Replace(before);
            }
        }

        [Fact]
        public void ClearSalesYearClientRemovesOnlyThatVendorsMonth()
        {
            DBHelper.Database.AddSalesYearClient(new List<WSSalesYearClient>
            {
                new WSSalesYearClient { VendorId = "101", ClientId = "1", Year = 2026, Month = 5 },
                new WSSalesYearClient { VendorId = "102", ClientId = "2", Year = 2026, Month = 5 },
                new WSSalesYearClient { VendorId = "101", ClientId = "1", Year = 2026, Month = 6 },
            });

            DBHelper.Database.ClearSalesYearClient(2026, 5, "101");

            var left = Db.Table<DBSalesYearClient>().ToList().Select(r => (r.VendorId, r.Month));
            Assert.Equal(new[] { ("101", 6), ("102", 5) }, left.OrderBy(r => r));
        }

        [Fact]
        public void AReportNumberIsKeptOnce()
        {
            DBHelper.Database.AddReportNum(new List<string> { "0000201" });
            DBHelper.Database.AddReportNum(new List<string> { "0000201", "0000202" });

            Assert.Equal(2, Db.Table<DBReportNum>().Count());
        }
    }
}
