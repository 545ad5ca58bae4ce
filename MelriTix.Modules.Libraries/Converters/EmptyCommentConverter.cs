using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.Libraries.Converters
{
    /// <summary>
    /// Comment text, or a dash when the comment has none.
    /// </summary>
    public class EmptyCommentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value as string) ? "-" : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
