using System;
using MelriTix.Core.Settings;

namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Comment item
    /// </summary>
    public class CommentItem 
    {
        /// <summary>
        /// Gets or sets the owner identifier.
        /// </summary>
        /// <value>
        /// The owner identifier.
        /// </value>
        public string OwnerId { get; set; }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public string Image { get; set; }

        private string _imageUrl;

        /// <summary>
        /// Gets or sets the image URL.
        /// </summary>
        /// <value>
        /// The image URL.
        /// </value>
        public string ImageUrl
        {
            // The link is rebuilt from Image and the current LorverelSettings.Token on every read,
            // so it always carries the token in effect at that moment rather than the one present
            // when the comment was loaded. When Image is null, the result is only the
            // "?access_token=" query part.
            get => Image + $"?access_token={LorverelSettings.Token}";
            set => _imageUrl=value;
        }

        /// <summary>
        /// Gets or sets the fullname.
        /// </summary>
        /// <value>
        /// The fullname.
        /// </value>
        public string Fullname { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the date posted.
        /// </summary>
        /// <value>
        /// The date posted.
        /// </value>
        public DateTime? DatePosted { get; set; }
    }
}
