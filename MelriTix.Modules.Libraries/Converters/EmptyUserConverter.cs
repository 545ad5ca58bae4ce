using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.Libraries.Converters
{
    /// <summary>
    /// Poster's name, or Anonymous when it is blank.
    /// </summary>
    public class EmptyUserConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value as string) ? "Anonymous" : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
