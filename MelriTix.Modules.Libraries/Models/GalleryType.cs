namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Content type of a gallery upload; the same numbers as ContentType.
    /// </summary>
    public enum GalleryType
    {
        Image = ContentType.Image
    }
}
