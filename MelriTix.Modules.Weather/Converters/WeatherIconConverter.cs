/*
 * Turns a numeric weather condition code into the file name of one bundled icon image for
 * Xamarin.Forms bindings. Many codes share one image, and null or any code not listed falls back
 * to the partly cloudy image. Converting back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.Weather.Converters
{
    public class WeatherIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null returns the default image. Any other value must be a boxed int, because the
            // cast below throws InvalidCastException for other types such as long or string.
            if(value == null)
                return "weatherIcon33.png"; // Mostly Day - Partly cloudy - default value

            //https://developer.accuweather.com/weather-icons
            var id = (int)value;
            // Codes are grouped so several share one image, e.g. 2, 3 and 4 all return
            // weatherIcon2.png, while a code with no case, such as 9, takes the default.
            switch(value as int?)
            {
                case 1: return "weatherIcon1.png";//Sunny
                case 2:
                case 3:
                case 4: return "weatherIcon2.png";//Partially sunny
                case 12:
                case 15:
                case 18: return "weatherIcon12.png";//Rainy
                case 35:
                case 36:
                case 38: return "weatherIcon35.png";//Mostly cloudy
                case 33:
                case 34: return "weatherIcon33.png";//Mostly Day - Partly cloudy
                case 5:
                case 6:
                case 20:
                case 21: return "weatherIcon5.png";//Hazy
                case 32: return "weatherIcon32.png";//Windy
                case 7:
                case 8:
                case 11: return "weatherIcon7.png";//Cloudy
                case 13:
                case 14:
                case 16:
                case 17: return "weatherIcon13.png";//Sunny with clouds
                case 19:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 29:
                case 43:
                case 44: return "weatherIcon19.png";//Snow
                case 39:
                case 40:
                case 41:
                case 42: return "weatherIcon39.png";//RainAndWind
                case 37: return "weatherIcon37.png";//CloudyWind
                default: return "weatherIcon33.png"; // Mostly Day - Partly cloudy - default value
            }
        }

        /// <summary>
        /// Only one-way bindings are supported; binding back from an image name throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
