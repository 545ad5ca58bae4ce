using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.Facilities.Converters
{
    /// <summary>
    /// True when the rating reaches the star number given as the parameter, so stars 1 to the
    /// rating show filled.
    /// </summary>
    public class StartRatingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var rating = value is int number ? number : 0;
            var star = System.Convert.ToInt32(parameter, CultureInfo.InvariantCulture);
            return rating >= star;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
