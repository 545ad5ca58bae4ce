using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Core.Converters
{
    /// <summary>
    /// Negates a bool, both ways; a value that is not a bool counts as false.
    /// </summary>
    public class BoolInvertConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
