using MelriTix.Core.Models;
using System;
using System.Collections.Generic;

namespace MelriTix.Modules.Libraries.Models
{
    /// <summary>
    /// Social image with its comments and likes
    /// </summary>
    public class Social
    {
        public string ImageId { get; set; }
        public string Title { get; set; }
        public int? PostCommentCount { get; set; }
        public List<Comment> Comments { get; set; }
        public DateTime? DatePosted { get; set; }
        public int? PostLikeCount { get; set; }
    }
}
