/*
 * Upper-cases any bound value's string form using the current culture, shows null as an empty
 * string, and hands edits back unchanged in ConvertBack.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace CRM.Converters
{
    public class StringToUpperConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            return value.ToString().ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
