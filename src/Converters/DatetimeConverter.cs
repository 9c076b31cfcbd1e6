using System;
using System.Globalization;
using Xamarin.Forms;

namespace Welvitia.Converters
{
    /// <summary>
    /// Shows a date as a short date in the current culture.
    /// </summary>
    public class DatetimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.ToString("d", CultureInfo.CurrentCulture) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
