using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelriTix.Core.Converters
{
    /// <summary>
    /// Shows a date relative to now ("just now", "5 min ago", "3 h ago", "yesterday", "4 days
    /// ago"), and as a plain date once it is a week old or more. No date shows as empty text.
    /// </summary>
    public class RelativeDateTimeConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
                return string.Empty;

            var elapsed = DateTime.Now - date;
            if (elapsed.TotalMinutes < 1)
                return "just now";
            if (elapsed.TotalHours < 1)
                return $"{(int)elapsed.TotalMinutes} min ago";
            if (elapsed.TotalDays < 1)
                return $"{(int)elapsed.TotalHours} h ago";
            if (elapsed.TotalDays < 2)
                return "yesterday";
            if (elapsed.TotalDays < 7)
                return $"{(int)elapsed.TotalDays} days ago";
            return date.ToString("d MMM yyyy", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
