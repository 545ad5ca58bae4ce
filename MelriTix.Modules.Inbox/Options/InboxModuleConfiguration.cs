/*
 * Holds the inbox module's settings as plain settable properties. The constructor only sets the
 * alert flag to false.
 */
using MelriTix.Core.Options;

namespace MelriTix.Modules.Inbox.Options
{
    public class InboxModuleConfiguration : IInboxModuleConfiguration
    {
        public InboxModuleConfiguration()
        {
            PlayNotificationAlert = false;
        }

        public ListPageOptions InboxList { get; set; }
        /// <summary>
        /// InboxPage is not on IInboxModuleConfiguration, so code holding the interface type cannot
        /// reach it.
        /// </summary>
        public PageOptions InboxPage { get; set; }
        public string DefaultNotficationIcon { get; set; }
        public bool CanDirectMessage { get; set; }
        public string SenderId { get; set; }
        public string Environment { get; set; }
        public string AppName { get; set; }
        public bool PlayNotificationAlert { get; set; }
    }
}
