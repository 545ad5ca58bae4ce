using MelriTix.Core.Models;
using System;

namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Library item
    /// </summary>
    /// <seealso cref="MelriTix.Core.Models.BaseModel&lt;System.Guid&gt;" />
    public class LibraryItem : BaseModel<Guid>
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
        public int? LibraryCategory { get; set; }

        /// <summary>
        /// Gets or sets the name of the library category.
        /// </summary>
        /// <value>
        /// The name of the library category.
        /// </value>
        public string LibraryCategoryName { get; set; }

        /// <summary>
        /// Gets or sets the type of the library content.
        /// </summary>
        /// <value>
        /// The type of the library content.
        /// </value>
        public int? LibraryContentType { get; set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>
        /// The URL.
        /// </value>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the content identifier.
        /// </summary>
        /// <value>
        /// The content identifier.
        /// </value>
        public long? ContentId { get; set; }

        /// <summary>
        /// Gets or sets the preview image.
        /// </summary>
        /// <value>
        /// The preview image.
        /// </value>
        public string PreviewImage { get; set; }

        /// <summary>
        /// Gets or sets the folder.
        /// </summary>
        /// <value>
        /// The folder.
        /// </value>
        public string Folder { get; set; }

        /// <summary>
        /// Gets or sets the library identifier.
        /// </summary>
        /// <value>
        /// The library identifier.
        /// </value>
        public string LibraryId { get; set; }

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
        /// Gets or sets a value indicating whether [show hint text].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show hint text]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowHintText { get; set; }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets the navigation page.
        /// </summary>
        /// <value>
        /// The navigation page.
        /// </value>
        public string NavigationPage { get; set; }

        /// <summary>
        /// Gets or sets the navigation parameters.
        /// </summary>
        /// <value>
        /// The navigation parameters.
        /// </value>
        public string NavigationParameters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is personalised content.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is personalised content; otherwise, <c>false</c>.
        /// </value>
        public bool IsPersonalisedContent { get; set; }

        /// <summary>
        /// Gets or sets the index of the order.
        /// </summary>
        /// <value>
        /// The index of the order.
        /// </value>
        public int OrderIndex { get; set; }

        /// <summary>
        /// Gets or sets the JSON information.
        /// </summary>
        /// <value>
        /// The JSON information.
        /// </value>
        public string JSONInfo { get; set; }
    }
}
