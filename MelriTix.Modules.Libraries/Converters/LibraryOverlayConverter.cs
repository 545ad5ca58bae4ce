using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.Libraries.Converters
{
    /// <summary>
    /// Overlay image drawn over a post image of a library (by its id); it opens the attachment.
    /// </summary>
    public class LibraryOverlayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "pdf_indicator_icon.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
