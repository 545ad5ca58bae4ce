using System;
using System.Collections.Generic;
using MelriTix.Core.Models;

namespace MelriTix.Modules.Inbox
{
    /// <summary>
    /// A notification as the backend's NotificationApi sends it; cached under "notifications" and
    /// turned into the inbox items shown. It sits in the module's root namespace, which wins over the
    /// System.Reactive class of the same name that the services import.
    /// </summary>
    public class Notification : BaseModel<Guid>
    {
        public string Title { get; set; }

        /// <summary>
        /// The text, plain or HTML; HTML opens the HTML detail page.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// A NotificationTypes value.
        /// </summary>
        public int NotificationType { get; set; }

        public string Icon { get; set; }
        public DateTime NotificationDate { get; set; }
        public bool Opened { get; set; }

        /// <summary>
        /// A page to open instead of the detail page.
        /// </summary>
        public string DeepLink { get; set; }

        public string IncidentId { get; set; }
        public string PicUrl { get; set; }

        /// <summary>
        /// A web address shown in place of the HTML message.
        /// </summary>
        public string ExternalUrl { get; set; }

        public List<StoredFileModel> Attachments { get; set; }
    }
}
