using System;
using Newtonsoft.Json;
using MelriTix.Core.Helpers;
using MelriTix.Core.Models.Proxies;

namespace MelriTix.Core.Models
{
    /// <summary>
    /// Comment with a Guid Id and the timestamp and inactive flag from BaseModel.
    /// </summary>
    public class Comment : BaseModel<Guid>
    {
        public Comment() { }

        public string VideoBase64 { get; set; }

        public string ImageBase64 { get; set; }

        /// <summary>
        /// Virtual, so a subclass can supply its own comment type.
        /// </summary>
        public virtual int CommentType { get; set; }

        public string Text { get; set; }

        public string ImageUrl { get; set; }

        public string ThumbnailUrl { get; set; }

        public int Rating { get; set; }

        public bool IsPrivate { get; set; }

        /// <summary>
        /// Not nullable: an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime PostedDate { get; set; }

        /// <summary>
        /// The image file ID
        /// </summary>
        public long ImageId { get; set; }

        /// <summary>
        /// Who posted the comment
        /// </summary>
        public string PostedByAppId { get; set; }

        /// <summary>
        /// To User ID : it's a personal message if ToUserID is not zero
        /// </summary>
        public long ToUserId { get; set; }

        /// <summary>
        /// Who posted the comment
        /// </summary>
        public long? PostedByUserId { get; set; }

        /// <summary>
        /// Who posted the comment
        /// </summary>
        public string PostedByAlias { get; set; }

        /// <summary>
        /// Who posted the comment
        /// </summary>
        public int? PostedByUserType { get; set; }

        /// <summary>
        /// The Parent Message if this is not the main message
        /// </summary>
        public String ParentCommentId { get; set; }

        /// <summary>
        /// The owner of the comment
        /// </summary>
        public string OwnerCollection { get; set; }

        /// <summary>
        /// The ID of the entity owner
        /// </summary>
        public string OwnerId { get; set; }

        /// <summary>
        /// The Type of the entity owner.
        /// </summary>
        public int? OwnerType { get; set; }

        /// <summary>
        /// Excluded from Json.NET serialization, so this path is not sent out or restored through
        /// JSON.
        /// </summary>
        [JsonIgnore]
        public string LocalPath { get; set; }

        [JsonIgnore]
        public bool HasImage { get; }
    }
}
