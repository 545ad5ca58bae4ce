using MelriTix.Core.Models;
using System;

namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Library download audit
    /// </summary>
    public class LibraryDownloadAudit
    {
        /// <summary>
        /// Gets or sets the downloaded by identifier.
        /// </summary>
        /// <value>
        /// The downloaded by identifier.
        /// </value>
        public long DownloadedById { get; set; }

        /// <summary>
        /// Gets or sets the download date.
        /// </summary>
        /// <value>
        /// The download date.
        /// </value>
        public DateTime? DownloadDate { get; set; }

        /// <summary>
        /// Gets or sets the target flags.
        /// </summary>
        /// <value>
        /// The target flags.
        /// </value>
        public long? TargetFlags { get; set; }

        /// <summary>
        /// Gets or sets the name of the library item.
        /// </summary>
        /// <value>
        /// The name of the library item.
        /// </value>
        public string LibraryItemName { get; set; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName { get; set; }
    }
}
