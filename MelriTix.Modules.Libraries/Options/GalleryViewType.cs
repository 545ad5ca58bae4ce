namespace MelriTix.Modules.Libraries.Options
{
    /// <summary>
    /// Which page the "GalleryPage" route opens.
    /// </summary>
    public enum GalleryViewType
    {
        Normal,
        TabbedGalleryView,
        AfterFolderContent
    }
}
