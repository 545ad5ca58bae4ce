using MvvmHelpers;
using System;

namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Post item
    /// </summary>
    public class PostItem : ObservableObject
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the library identifier.
        /// </summary>
        public string LibraryId { get; set; }

        /// <summary>
        /// Gets or sets the name of the attached file.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the URL of the attached file.
        /// </summary>
        public string LibraryUrl { get; set; }

        /// <summary>
        /// Gets or sets the image URL.
        /// </summary>
        public string ImageUrl { get; set; }

        /// <summary>
        /// Gets or sets the post title.
        /// </summary>
        public string PostTitle { get; set; }

        /// <summary>
        /// Gets or sets the post description.
        /// </summary>
        public string PostDescription { get; set; }

        /// <summary>
        /// Gets or sets the date posted.
        /// </summary>
        public DateTime? DatePosted { get; set; }

        /// <summary>
        /// Gets or sets the number of views.
        /// </summary>
        public int? PostStatCount { get; set; }

        /// <summary>
        /// Gets or sets the number of comments.
        /// </summary>
        public int? PostCommentCount { get; set; }

        /// <summary>
        /// Gets or sets the number of likes.
        /// </summary>
        public int? PostLikeCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the current user likes the post.
        /// </summary>
        public bool Liked { get; set; }

        private ObservableRangeCollection<string> _tags;
        /// <summary>
        /// Gets or sets the tags.
        /// </summary>
        public ObservableRangeCollection<string> Tags
        {
            get => _tags;
            set => SetProperty(ref _tags, value);
        }

        private ObservableRangeCollection<CommentItem> _commentItems;
        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        public ObservableRangeCollection<CommentItem> CommentItems
        {
            get => _commentItems;
            set => SetProperty(ref _commentItems, value);
        }
    }
}
