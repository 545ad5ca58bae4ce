/*
 * Maps a bound title string to a boolean after trimming: "Register" gives true and "Update" gives
 * false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.UserProfile.Conveters
{
    public class RegisterProfileTitleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value.ToString().Trim())
            {
                case "Register":
                    return true;
                case "Update":
                    return false;
                default:
                    // Any other text comes back as a trimmed string, not a bool, and a null value
                    // throws because ToString is called on it.
                    return value.ToString().Trim();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding back is unsupported.
            throw new NotImplementedException();
        }
    }
}
