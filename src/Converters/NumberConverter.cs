/*
 * Shows a decimal rounded to one place; null gives an empty string, and ConvertBack returns the
 * string form without parsing it.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace CRM.Converters
{
    public class NumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            // Only a boxed decimal unboxes here; banker's rounding turns 2.25 into 2.2.
            return Decimal.Round((decimal)value, 1).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            return value.ToString();
        }
    }
}
