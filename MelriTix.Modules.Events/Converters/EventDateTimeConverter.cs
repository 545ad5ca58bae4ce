/*
 * Formats an event date for display as day name, day number, month name and year, or a fixed
 * message when no date is bound; it converts in one direction only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Modules.Events.Converters
{
    public class EventDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return "No date provided";
            else
                return ((DateTime)value).ToString("ddd - dd MMM yyy");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
