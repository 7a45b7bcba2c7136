namespace CRM.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text with its first letter in upper case, e.g. "distributor" gives "Distributor".
        /// </summary>
        public static string FirstToUpper(this string value)
        {
            return string.IsNullOrEmpty(value) ? value : char.ToUpper(value[0]) + value.Substring(1);
        }
    }
}
