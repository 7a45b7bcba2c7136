namespace CRM.Models
{
    /// <summary>
    /// The signed-in user's configuration, from the session kept in Settings.
    /// </summary>
    public static class GeneralConfigurations
    {
        public static int UserId => Settings.UserId;

        public static int RegionId => Settings.UserRegionId;

        /// <summary>
        /// The user's role code, e.g. "AG" a vendor, "AD" an administrator.
        /// </summary>
        public static string UserType => Settings.UserRoleId;
    }
}
