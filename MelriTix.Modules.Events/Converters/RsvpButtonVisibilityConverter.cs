/*
 * Turns a numeric response code into a visibility flag: only the value 4 shows the RSVP button,
 * and every other value hides it.
 */
using System;
using System.Globalization;
using MelriTix.Modules.Events.Models;
using Xamarin.Forms;

namespace MelriTix.Modules.Events.Converters
{
    public class RsvpButtonVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {            
            // The value must be a boxed int; unboxing null throws.
            var response = (int)value;
            if (response == 4) return true;
            else
                return false;
        } 

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
