/*
 * Settings for the events module: list page options, switches for the event list and
 * add-to-calendar, and a default placeholder image name.
 */
using MelriTix.Core.Options;

namespace MelriTix.Modules.Events.Options
{
    public class EventModuleConfiguration : IEventModuleConfiguration
    {
        public ListPageOptions EventListOptions { get; set; }
        public bool EventListEnabled { get; set; }
        public bool EnableAddToCalendar { get; set; }

        public string ImageUrlPlaceholder { get; set; } = "HomeBanner.png";
    }
}
