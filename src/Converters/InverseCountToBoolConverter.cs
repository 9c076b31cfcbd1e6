using System;
using System.Globalization;
using Xamarin.Forms;

namespace Welvitia.Converters
{
    /// <summary>
    /// True when a count, or a collection's count, is zero.
    /// </summary>
    public class InverseCountToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return CountToBoolConverter.Count(value) == 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
