
/*
 * Holds the report filter choices (year, month, vendor, region, market) as static properties, so
 * every screen that reads RptFilter sees the same values for the life of the process. Nothing here
 * saves them to storage.
 */
namespace CRM.Models
{
    public class RptFilter
    {
        static RptFilter()
        {
            RptFilter.YEAR = 0;
            RptFilter.MONTH = 0;
            RptFilter.VENDOR = new DBVendor() { Id = 0, Description = "Todos" };
            RptFilter.REGION = new DBRegion() { Id = 0, Description = "Todas" }; ;
            RptFilter.MARKET = new DBMarket() { Id = 0, Description = "Todos" };
        }

        static int YEAR_ = 0;
        public static int YEAR
        {
            get { return YEAR_; }
            set { YEAR_ = value; }
        }

        static int MONTH_ = 0;
        public static int MONTH
        {
            get { return MONTH_; }
            set { MONTH_ = value; }
        }

        static DBVendor VENDOR_;
        public static DBVendor VENDOR
        {
            get { return VENDOR_; }
            set { VENDOR_ = value; }
        }

        static DBRegion REGION_;
        public static DBRegion REGION
        {
            get { return REGION_; }
            set { REGION_ = value; }
        }

        static DBMarket MARKET_;
        public static DBMarket MARKET
        {
            get { return MARKET_; }
            set { MARKET_ = value; }
        }
    }
}
