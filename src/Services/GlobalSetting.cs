namespace CRM.Services
{
    /// <summary>
    /// How the reports name the sales channel and show amounts.
    /// </summary>
    public class GlobalSetting
    {
        public static GlobalSetting Instance { get; } = new GlobalSetting();

        public string DistributorAlias => "distributor";

        public string CurrencySymbol => "$";
    }
}
