using System;
using System.Globalization;
using Welvitia.Models;
using Xamarin.Forms;

namespace Welvitia.Converters
{
    /// <summary>
    /// True when the attribute control type is the one named by the parameter, e.g. "TextBox".
    /// </summary>
    public class AttributeControlTypeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is AttributeControlType type && parameter != null
                && type.ToString() == parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
