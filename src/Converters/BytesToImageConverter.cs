using System;
using System.Globalization;
using System.IO;

using Xamarin.Forms;

namespace CRM.Converters
{
    /// <summary>
    /// An image's bytes (e.g. a PNG) as the image to show; null shows none.
    /// </summary>
    public class BytesToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is byte[] bytes))
                return null;

            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
