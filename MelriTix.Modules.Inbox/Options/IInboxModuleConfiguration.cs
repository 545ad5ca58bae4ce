/*
 * Declares the settings contract for the inbox module. It inherits the notification settings
 * interface declared below, so any implementation must supply both sets of properties.
 */
using MelriTix.Core.Options;

namespace MelriTix.Modules.Inbox.Options
{
    public interface IInboxModuleConfiguration : INotificactionOptions
    {
        ListPageOptions InboxList { get; set; }
        string DefaultNotficationIcon { get; set; }
    }

    public interface INotificactionOptions
    {
        string SenderId { get; set; }
        bool CanDirectMessage { get; set; }
        string Environment { get; set; }
        string AppName { get; set; }
        bool PlayNotificationAlert { get; set; }
    }
}
