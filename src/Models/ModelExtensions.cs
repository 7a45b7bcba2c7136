namespace CRM.Models
{
    public static class ModelExtensions
    {
        /// <summary>
        /// The amount, 0 when there is none.
        /// </summary>
        public static decimal ToDecimal(this decimal? value)
        {
            return value ?? 0;
        }

        public static decimal ToDecimal(this decimal value)
        {
            return value;
        }
    }
}
