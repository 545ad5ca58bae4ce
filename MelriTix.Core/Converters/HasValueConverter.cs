using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Core.Converters
{
    /// <summary>
    /// The opposite of IsNullOrEmptyConverter: true when the value is not null, not an empty
    /// string and not an empty collection.
    /// </summary>
    public class HasValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !IsNullOrEmptyConverter.IsNullOrEmpty(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
