namespace MelriTix.Core.Constants
{
    /// <summary>
    /// Shared data keys.
    /// </summary>
    public static class Data
    {
        /// <summary>
        /// Keys of navigation parameters passed between modules.
        /// </summary>
        public static class NavigationParameters
        {
            /// <summary>
            /// The comment a comment or rating page returns to the page it came from.
            /// </summary>
            public const string Comment = "comment";
        }
    }
}
