using MelriTix.Core.Models;
using System;

namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Library model
    /// </summary>
    /// <seealso cref="MelriTix.Core.Models.BaseModel&lt;System.Guid&gt;" />
    public class LibraryModel : BaseModel<Guid>
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the library category.
        /// </summary>
        /// <value>
        /// The library category.
        /// </value>
        public int LibraryCategory { get; set; }

        /// <summary>
        /// Gets or sets the type of the library content.
        /// </summary>
        /// <value>
        /// The type of the library content.
        /// </value>
        public int LibraryContentType { get; set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>
        /// The URL.
        /// </value>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the preview image.
        /// </summary>
        /// <value>
        /// The preview image.
        /// </value>
        public object PreviewImage { get; set; }

        /// <summary>
        /// Gets or sets the content identifier.
        /// </summary>
        /// <value>
        /// The content identifier.
        /// </value>
        public int ContentId { get; set; }

        /// <summary>
        /// Gets or sets the folder.
        /// </summary>
        /// <value>
        /// The folder.
        /// </value>
        public string Folder { get; set; }

        /// <summary>
        /// Gets or sets the can export.
        /// </summary>
        /// <value>
        /// The can export.
        /// </value>
        public int CanExport { get; set; }

        /// <summary>
        /// Gets or sets the hint text.
        /// </summary>
        /// <value>
        /// The hint text.
        /// </value>
        public string HintText { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public object Version { get; set; }

        /// <summary>
        /// Gets or sets the last updated timestamp.
        /// </summary>
        /// <value>
        /// The last updated timestamp.
        /// </value>
        public DateTime? LastUpdatedTimestamp { get; set; } 

        /// <summary>
        /// Gets or sets a value indicating whether [inactive flag].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [inactive flag]; otherwise, <c>false</c>.
        /// </value>
        public bool InactiveFlag { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show hint text].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show hint text]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowHintText { get; set; }
    }
}
