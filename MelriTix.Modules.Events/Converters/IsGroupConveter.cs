/*
 * Decides from an event id whether a list row starts a new date group: it finds that event in the
 * static event list and compares its calendar day with the day of the event just before it. The
 * first event in the list always starts a group.
 */
using System;
using System.Globalization;
using System.Linq;
using MelriTix.Modules.Events.Models;
using MelriTix.Modules.Events.ViewModels;
using Xamarin.Forms;

namespace MelriTix.Modules.Events.Converters
{
    public class IsGroupConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isGroup = false;
            if (value != null)
            {
                // The value must be the Guid of an event in this list. Same-day events merge only
                // when they are adjacent, so days A, A, B give true, false, true.
                var eventList = EventGroupedListPageViewModel.AllEvents.ToList();
                var item = eventList.FirstOrDefault(x => x.Id == (Guid)value);
                var index = eventList.IndexOf(item);
                var date = item.EventDate?.ToString("yyyy-MM-dd");

                if (index > 0)
                {
                    var previousItemDate = eventList.ElementAt(index - 1).EventDate;
                    // The whole date is compared; an event with no date differs from a dated one.
                    isGroup = previousItemDate?.ToString("yyyy-MM-dd") == date ? false : true;
                }
                else
                {
                    isGroup = true;
                }
            }
            return isGroup;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
