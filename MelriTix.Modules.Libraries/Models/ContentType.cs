namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Kind of a library item or library content (LibraryContentType).
    /// </summary>
    public enum ContentType
    {
        Pdf = 1,
        WebPage = 2,
        Video = 3,
        Image = 4
    }
}
