using MelriTix.Core.Options;

namespace MelriTix.Modules.Libraries.Options
{
    /// <summary>
    /// Library module configuration
    /// </summary>
    /// <seealso cref="MelriTix.Modules.Libraries.Options.ILibraryModuleConfiguration" />
    public class LibraryModuleConfiguration: ILibraryModuleConfiguration
    {
        /// <summary>
        /// Gets or sets the library folder page.
        /// </summary>
        /// <value>
        /// The library folder page.
        /// </value>
        public ListPageOptions LibraryFolderPage { get; set; }

        /// <summary>
        /// Gets or sets the default menu item options.
        /// </summary>
        /// <value>
        /// The default menu item options.
        /// </value>
        public MenuItemOptions DefaultMenuItemOptions { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [allow adding gallery pictures].
        /// </summary>
        /// <value>
        /// <c>True</c> if [allow adding gallery pictures]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowAddingGalleryPictures { get; set; } = false;

        /// <summary>
        /// Gets or sets the type of the gallery detail view.
        /// </summary>
        /// <value>
        /// The type of the gallery detail view.
        /// </value>
        public GalleryDetailViewType GalleryDetailViewType { get; set; } = GalleryDetailViewType.FullIMage;

        /// <summary>
        /// Gets or sets the type of the gallery view.
        /// </summary>
        /// <value>
        /// The type of the gallery view.
        /// </value>
        public GalleryViewType GalleryViewType { get; set; } = GalleryViewType.Normal;
    }
}
