using System;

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

        /// <summary>
        /// When the figures of a month were last synced: the download time, or the month's end
        /// for a month that had closed before it (its figures no longer change).
        /// </summary>
        public static DateTime MonthSync(this DateTime synced, int year, int month)
        {
            var end = new DateTime(year, month, 1).AddMonths(1).AddTicks(-1);
            return synced < end ? synced : end;
        }
    }
}
