using MelriTix.Core.Options;

namespace MelriTix.Modules.Libraries.Options
{
    /// <summary>
    /// Library module configuration
    /// </summary>
    public interface ILibraryModuleConfiguration
    {
        ListPageOptions LibraryFolderPage { get; set; }
        MenuItemOptions DefaultMenuItemOptions { get; set; }
        bool AllowAddingGalleryPictures { get; set; }
        GalleryDetailViewType GalleryDetailViewType { get; set; }
        GalleryViewType GalleryViewType { get; set; }
    }
}
