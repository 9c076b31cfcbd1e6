/*
 * Turns a bound value into true only when it holds a positive count. An int is used as it is, an
 * ICollection gives its Count, and anything else, null included, counts as zero.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Welvitia.Converters
{
    /// <summary>
    /// True when a count, or a collection's count, is above zero.
    /// </summary>
    public class CountToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Count(value) > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A negative int also gives false. An IEnumerable that is not an ICollection counts as
        /// zero and so gives false.
        /// </summary>
        internal static int Count(object value)
        {
            switch (value)
            {
                case int count:
                    return count;
                case ICollection collection:
                    return collection.Count;
                default:
                    return 0;
            }
        }
    }
}
