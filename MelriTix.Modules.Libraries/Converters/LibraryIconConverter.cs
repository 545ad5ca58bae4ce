using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.Libraries.Converters
{
    /// <summary>
    /// Font icon of a library (by its id) for the post header.
    /// </summary>
    public class LibraryIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "\uf1ea";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
