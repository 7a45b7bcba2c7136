using SkiaSharp;

namespace CRM.Services
{
    /// <summary>
    /// The report screens' settings: the key of the stored role, the role names the server sends
    /// and the chart colours.
    /// </summary>
    public static class AppSettings
    {
        public static class Context
        {
            /// <summary>
            /// The key under which the signed-in user's role name is stored (Settings.UserRoleName).
            /// </summary>
            public const string RolID = "UserRoleName";
        }

        public static class UserRoles
        {
            public const string Accountant = "Accountant";
            public const string VendorAccountant = "VendorAccountant";
            public const string SaleAccountant = "SaleAccountant";
        }

        public static class Colors
        {
            public static readonly SKColor ChartGoalColor = SKColor.Parse("#B0D56A");
            public static readonly SKColor ChartSalesColor = SKColor.Parse("#3C8DBC");
        }
    }
}
