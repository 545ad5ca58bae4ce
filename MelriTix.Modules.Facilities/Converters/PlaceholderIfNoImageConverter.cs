using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.Facilities.Converters
{
    /// <summary>
    /// Gives the app's placeholder image when the bound image is null or an empty string.
    /// </summary>
    public class PlaceholderIfNoImageConverter : IValueConverter
    {
        private const string Placeholder = "mirirex_icon.png";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value is string text && string.IsNullOrWhiteSpace(text))
                return Placeholder;
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
