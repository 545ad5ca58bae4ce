namespace MelriTix.Modules.Libraries.Options
{
    /// <summary>
    /// What a tap on a gallery image opens: the image carousel or the image with its likes and
    /// comments.
    /// </summary>
    public enum GalleryDetailViewType
    {
        FullIMage,
        FullAttachementList
    }
}
