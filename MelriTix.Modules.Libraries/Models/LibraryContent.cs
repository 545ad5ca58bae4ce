using MelriTix.Core.Extensions;
using System;

namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Library content
    /// </summary>
    public class LibraryContent
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the folder identifier.
        /// </summary>
        /// <value>
        /// The folder identifier.
        /// </value>
        public string FolderId { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public int Type { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the can export.
        /// </summary>
        /// <value>
        /// The can export.
        /// </value>
        public int? CanExport { get; set; }

        /// <summary>
        /// Gets or sets the allow commenting.
        /// </summary>
        /// <value>
        /// The allow commenting.
        /// </value>
        public int? AllowCommenting { get; set; }

        /// <summary>
        /// Gets or sets the allow liking.
        /// </summary>
        /// <value>
        /// The allow liking.
        /// </value>
        public int? AllowLiking { get; set; }

        /// <summary>
        /// Gets or sets the default mobile renderer.
        /// </summary>
        /// <value>
        /// The default mobile renderer.
        /// </value>
        public string DefaultMobileRenderer { get; set; }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public int? Visibility { get; set; }

         /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets the image icon URL.
        /// </summary>
        /// <value>
        /// The image icon URL.
        /// </value>
        public string ImageIconUrl { get; set; }

        /// <summary>
        /// Gets or sets the type of the library content.
        /// </summary>
        /// <value>
        /// The type of the library content.
        /// </value>
        public int? LibraryContentType { get; set; }

        /// <summary>
        /// Gets or sets the publication status.
        /// </summary>
        /// <value>
        /// The publication status.
        /// </value>
        public int? PublicationStatus { get; set; }

        /// <summary>
        /// Gets or sets the content URL.
        /// </summary>
        /// <value>
        /// The content URL.
        /// </value>
        public string ContentUrl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is created from backend.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is created from backend; otherwise, <c>false</c>.
        /// </value>
        public bool IsCreatedFromBackend { get; set; }

        /// <summary>
        /// Gets or sets the created by user identifier.
        /// </summary>
        /// <value>
        /// The created by user identifier.
        /// </value>
        public long? CreatedByUserId { get; set; }

        /// <summary>
        /// Gets or sets the image byte.
        /// </summary>
        /// <value>
        /// The image byte.
        /// </value>
        public byte[] ImageByte { get; set; }

        /// <summary>
        /// Gets or sets the file extension.
        /// </summary>
        /// <value>
        /// The file extension.
        /// </value>
        public string FileExtension { get; set; }

        /// <summary>
        /// Gets or sets the content identifier.
        /// </summary>
        /// <value>
        /// The content identifier.
        /// </value>
        public long ContentId { get; set; }

        /// <summary>
        /// Gets the image URL.
        /// </summary>
        /// <value>
        /// The image URL.
        /// </value>
        public string ImageUrl => ContentId.ToImageUrl(512);

        /// <summary>
        /// Gets the thumb nail image URL.
        /// </summary>
        /// <value>
        /// The thumb nail image URL.
        /// </value>
        public string ThumbNailImageUrl => ContentId.ToImageUrl(null);

        /// <summary>
        /// Gets or sets the created timestamp.
        /// </summary>
        /// <value>
        /// The created timestamp.
        /// </value>
        public DateTime CreatedTimestamp { get; set; }
    }
}
