/*
 * Mirror of the register converter: after trimming, "Register" gives false and "Update" gives
 * true, so both can drive opposite bindings from one title.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.UserProfile.Conveters
{
    public class UpdateProfileTitleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value.ToString().Trim())
            {
                case "Register":
                    return false;
                case "Update":
                    return true;
                default:
                    // Other text returns as a trimmed string, and null input throws on ToString.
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
