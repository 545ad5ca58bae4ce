namespace MelriTix.Modules.Libraries.Options
{
    /// <summary>
    /// Route names used by the library pages.
    /// </summary>
    public static class NavigationParameters
    {
        /// <summary>
        /// The page listing all comments of an item.
        /// </summary>
        public const string CommentView = "GallleryViewCommentsListPage";
    }
}
