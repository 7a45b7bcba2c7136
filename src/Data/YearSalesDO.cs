using System.Collections.Generic;
using System.Linq;
using CRM.Models;
using CRM.SData;
using CRM.Services;
using SQLite;

namespace CRM.Data
{
    /// <summary>
    /// The year, and its last month, whose rows the yearly sales readers below return: the sales
    /// report's filter, handed over when the report loads.
    /// </summary>
    public static class YearSalesPeriod
    {
        public static int Year;
        public static int Month;
    }

    /// <summary>
    /// The stored yearly sales of the clients, month by month, of the one in charge of them: an
    /// accountant (distributor id), a vendor accountant (vendor-assigner id) or a sale accountant
    /// (user id).
    /// </summary>
    public class YearSalesClientDO
    {
        public static YearSalesClientDO SharedInstance { get; } = new YearSalesClientDO();

        static TableQuery<DBSalesYearClient> Rows => DBHelper.Database.Connection.Table<DBSalesYearClient>()
            .Where(x => x.Year == YearSalesPeriod.Year && x.Month <= YearSalesPeriod.Month).OrderBy(x => x.Year).ThenBy(x => x.Month);

        public IEnumerable<DBSalesYearClient> GetAllDBSaleYearClientByDistributorID(int id) => Rows.Where(x => x.DistributorID == id).ToList();

        public IEnumerable<DBSalesYearClient> GetAllDBSaleYearClientByVendorID(int id) => Rows.Where(x => x.VendorAssignerID == id).ToList();

        public IEnumerable<DBSalesYearClient> GetAllDBSaleYearClientByUserID(int id) => Rows.Where(x => x.UserID == id).ToList();
    }

    /// <summary>
    /// The stored yearly sales of the vendors, in the same way as YearSalesClientDO.
    /// </summary>
    public class YearSalesVendorDO
    {
        public static YearSalesVendorDO SharedInstance { get; } = new YearSalesVendorDO();

        static TableQuery<DBSalesYearVendor> Rows => DBHelper.Database.Connection.Table<DBSalesYearVendor>()
            .Where(x => x.Year == YearSalesPeriod.Year && x.Month <= YearSalesPeriod.Month).OrderBy(x => x.Year).ThenBy(x => x.Month);

        public IEnumerable<DBSalesYearVendor> GetAllDBSaleYearVendorByDistributorID(int id) => Rows.Where(x => x.DistributorID == id).ToList();

        public IEnumerable<DBSalesYearVendor> GetAllDBSaleYearVendorByVendorID(int id) => Rows.Where(x => x.VendorAssignerID == id).ToList();

        public IEnumerable<DBSalesYearVendor> GetAllDBSaleYearVendorByUserID(int id) => Rows.Where(x => x.UserID == id).ToList();
    }

    /// <summary>
    /// The stored yearly sales of the regions, in the same way as YearSalesClientDO.
    /// </summary>
    public class YearSalesRegionDO
    {
        public static YearSalesRegionDO SharedInstance { get; } = new YearSalesRegionDO();

        static TableQuery<DBSalesYearRegion> Rows => DBHelper.Database.Connection.Table<DBSalesYearRegion>()
            .Where(x => x.Year == YearSalesPeriod.Year && x.Month <= YearSalesPeriod.Month).OrderBy(x => x.Year).ThenBy(x => x.Month);

        public IEnumerable<DBSalesYearRegion> GetAllDBSaleYearRegionByDistributorID(int id) => Rows.Where(x => x.DistributorID == id).ToList();

        public IEnumerable<DBSalesYearRegion> GetAllDBSaleYearRegionByVendorID(int id) => Rows.Where(x => x.VendorAssignerID == id).ToList();

        public IEnumerable<DBSalesYearRegion> GetAllDBSaleYearRegionByUserID(int id) => Rows.Where(x => x.UserID == id).ToList();
    }

    /// <summary>
    /// The stored user (vendor, vendor accountant, sale accountant...) with that id.
    /// </summary>
    public class MsVendorAssignerDO
    {
        public static MsVendorAssignerDO SharedInstance { get; } = new MsVendorAssignerDO();

        public IEnumerable<DBVendor> Get(int id) => SqlService.GetVendor().Where(v => v.PersonId == id).ToList();
    }
}
