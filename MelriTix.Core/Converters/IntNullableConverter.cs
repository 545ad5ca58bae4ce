using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Core.Converters
{
    /// <summary>
    /// Shows a nullable count as text, with no value shown as "0".
    /// </summary>
    public class IntNullableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? "0" : System.Convert.ToString(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return int.TryParse(value as string, NumberStyles.Integer, culture, out var number) ? number : (int?)null;
        }
    }
}
