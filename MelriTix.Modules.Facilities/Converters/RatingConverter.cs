using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.Facilities.Converters
{
    /// <summary>
    /// Turns a star rating (0 to 5) into the words shown under the stars.
    /// </summary>
    public class RatingConverter : IValueConverter
    {
        private static readonly string[] Words = { "Tap a star to rate", "Poor", "Fair", "Good", "Very good", "Excellent" };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var rating = value is int number ? number : 0;
            return rating >= 0 && rating < Words.Length ? Words[rating] : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
