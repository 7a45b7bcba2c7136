namespace CRM.Core.Logic
{
    public static class Converter
    {
        /// <summary>
        /// An amount as the reports show it: thousands separated, two decimals.
        /// </summary>
        public static string DecimalToStringFormat(decimal value)
        {
            return value.ToString("N2");
        }
    }
}
