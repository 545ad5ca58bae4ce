namespace MelriTix.Core.Models
{
    /// <summary>
    /// Names of GalleryImage's properties, as its change notifications give them.
    /// </summary>
    public static class PropertyType
    {
        public const string Title = nameof(GalleryImage.Title);
        public const string ImageId = nameof(GalleryImage.ImageId);
        public const string Source = nameof(GalleryImage.Source);
        public const string ImageUrl = nameof(GalleryImage.ImageUrl);
        public const string ImageUrlLarge = nameof(GalleryImage.ImageUrlLarge);
        public const string Description = nameof(GalleryImage.Description);
        public const string Column = nameof(GalleryImage.Column);
        public const string Row = nameof(GalleryImage.Row);
        public const string folderId = nameof(GalleryImage.folderId);
        public const string OwnerId = nameof(GalleryImage.OwnerId);
    }
}
