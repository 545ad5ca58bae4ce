using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Core.Converters
{
    /// <summary>
    /// True for null, an empty string or a collection with no items; false otherwise.
    /// </summary>
    public class IsNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsNullOrEmpty(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        internal static bool IsNullOrEmpty(object value)
        {
            switch (value)
            {
                case null:
                    return true;
                case string text:
                    return string.IsNullOrEmpty(text);
                case IEnumerable items:
                    return !items.GetEnumerator().MoveNext();
                default:
                    return false;
            }
        }
    }
}
