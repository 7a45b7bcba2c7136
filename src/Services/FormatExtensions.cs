using System;
using System.Globalization;

namespace CRM.Services
{
    /// <summary>
    /// Display formats the models use for their shown texts.
    /// </summary>
    public static class FormatExtensions
    {
        /// <summary>
        /// An amount as currency in the given culture, e.g. "es" gives "1.234,50 €".
        /// </summary>
        public static string ToMoney(this decimal value, string culture)
        {
            return value.ToString("C2", CultureInfo.CreateSpecificCulture(culture));
        }

        /// <summary>
        /// A date as the Spanish day-first text with seconds, e.g. "05/03/2024 14:07:09".
        /// </summary>
        public static string ToDateStrESsec(this DateTime date, DateTime value)
        {
            return value.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A record number as a list title: trimmed and upper case, empty when there is none.
        /// </summary>
        public static string ToTitleListSeg(this string value)
        {
            return string.IsNullOrWhiteSpace(value) ? string.Empty : value.Trim().ToUpperInvariant();
        }
    }
}
