using System;

namespace MelriTix.Core.Models
{
    /// <summary>
    /// One entry of the inbox, gathered from the modules.
    /// </summary>
    public class InboxItem : BaseModel<Guid>
    {
        public DateTime DatePublished { get; set; }

        /// <summary>
        /// The publication date as shown, such as "2 hours ago".
        /// </summary>
        public string Date { get; set; }

        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsRead { get; set; }

        /// <summary>
        /// The page the entry opens, with its query.
        /// </summary>
        public string Url { get; set; }

        public string PicUrl { get; set; }
        public string Icon { get; set; }
        public string IncidentId { get; set; }
    }
}
