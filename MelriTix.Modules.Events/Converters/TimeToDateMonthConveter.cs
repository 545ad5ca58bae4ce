/*
 * Formats a date as a two-line label, with the day number on the first line and the month
 * abbreviation on the second, or a fixed message when the value is null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.Events.Converters
{
    public class TimeToDateMonthConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return "No date provided";
            else
                return ((DateTime)value).ToString(" dd \nMMM");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
