/*
 * Settings contract for the events module: list page options, feature switches and a placeholder
 * image URL.
 */
using MelriTix.Core.Options;

namespace MelriTix.Modules.Events.Options
{
    public interface IEventModuleConfiguration
    {
        ListPageOptions EventListOptions { get; set; }
        bool EventListEnabled { get; set; }
        bool EnableAddToCalendar { get; set; }
        string ImageUrlPlaceholder { get; set; }
    }
}
