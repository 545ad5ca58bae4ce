using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.Libraries.Converters
{
    /// <summary>
    /// Colour of a library (by its id) for the post header.
    /// </summary>
    public class LibraryColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Color.FromHex("#03416F");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
