// The backend stand-in, facilities part (007 StationsService): stations with their types and
// positions, the facility-type reference list, and the comments and ratings (CommentApi, also used
// by the libraries' gallery for comments and likes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RenvaNo.Backend.Endpoints
{
    public static class FacilitiesEndpoints
    {
        public sealed class Station
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public string Title { get; set; }
            public double? Latitude { get; set; }
            public double? Longitude { get; set; }
            public string OpeningTimes { get; set; }
            public string ContactNumber { get; set; }
            public string ContactEmail { get; set; }
            public string ContactPerson { get; set; }
            public string Address { get; set; }
            public long? PictureId { get; set; }
            public string RegionId { get; set; }
            public int FacilityType { get; set; }
            public bool InactiveFlag { get; set; }
        }

        public sealed class ReferenceItem
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        /// <summary>A comment as the app's Core.Models.Comment (ratings and gallery likes too).</summary>
        public sealed class Comment
        {
            public Guid Id { get; set; }
            public DateTime? LastUpdatedTimestamp { get; set; }
            public bool InactiveFlag { get; set; }
            public string ImageBase64 { get; set; }
            public string VideoBase64 { get; set; }
            public int CommentType { get; set; }
            public string Text { get; set; }
            public string ImageUrl { get; set; }
            public string ThumbnailUrl { get; set; }
            public int Rating { get; set; }
            public bool IsPrivate { get; set; }
            public DateTime PostedDate { get; set; }
            public long ImageId { get; set; }
            public string PostedByAppId { get; set; }
            public long ToUserId { get; set; }
            public long? PostedByUserId { get; set; }
            public string PostedByAlias { get; set; }
            public int? PostedByUserType { get; set; }
            public string ParentCommentId { get; set; }
            public string OwnerCollection { get; set; }
            public string OwnerId { get; set; }
            public int? OwnerType { get; set; }
            /// <summary>Seed only: when it was posted, in hours before the backend started.</summary>
            [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
            public double HoursAgo { get; set; }
        }

        private static object Out(HttpRequest request, Station s) => new
        {
            s.Id,
            s.Name,
            Title = s.Title ?? s.Name,
            s.Latitude,
            s.Longitude,
            s.OpeningTimes,
            s.ContactNumber,
            s.ContactEmail,
            s.ContactPerson,
            s.Address,
            PictureUrl = Store.FileUrl(request, s.PictureId),
            s.RegionId,
            s.FacilityType,
            s.InactiveFlag
        };

        /// <summary>A comment as returned: image URLs for this request's host, no image bytes.</summary>
        private static Comment Out(HttpRequest request, Comment c)
        {
            var copy = Copy(c);
            copy.ImageUrl = c.ImageId > 0 ? Store.FileUrl(request, c.ImageId) : c.ImageUrl;
            copy.ThumbnailUrl = c.ImageId > 0 ? Store.FileUrl(request, c.ImageId) : c.ThumbnailUrl;
            return copy;
        }

        private static Comment Copy(Comment c) => new Comment
        {
            Id = c.Id, LastUpdatedTimestamp = c.LastUpdatedTimestamp, InactiveFlag = c.InactiveFlag, CommentType = c.CommentType,
            Text = c.Text, ImageUrl = c.ImageUrl, ThumbnailUrl = c.ThumbnailUrl, Rating = c.Rating, IsPrivate = c.IsPrivate,
            PostedDate = c.PostedDate, ImageId = c.ImageId, PostedByAppId = c.PostedByAppId, ToUserId = c.ToUserId,
            PostedByUserId = c.PostedByUserId, PostedByAlias = c.PostedByAlias, PostedByUserType = c.PostedByUserType,
            ParentCommentId = c.ParentCommentId, OwnerCollection = c.OwnerCollection, OwnerId = c.OwnerId, OwnerType = c.OwnerType
        };

        public static void Map(WebApplication app, Store store)
        {
            var stations = store.Section<List<Station>>("stations") ?? new List<Station>();
            var referenceLists = store.Section<Dictionary<string, List<ReferenceItem>>>("referenceLists")
                ?? new Dictionary<string, List<ReferenceItem>>();
            var comments = store.Section<List<Comment>>("comments") ?? new List<Comment>();
            foreach (var c in comments)
            {
                c.PostedDate = store.HoursAgo(c.HoursAgo);
                c.HoursAgo = 0;
            }
            var api = store.RequireToken(app.MapGroup(""));

            // Every station, inactive ones flagged (the app drops them); ?term= keeps those whose
            // name, address or contact person holds the term.
            api.MapGet("/api/StationApi/GetAll", (HttpContext context) =>
            {
                var term = Store.Query(context, "term");
                return Store.Ok(stations
                    .Where(s => term == null || Store.Holds(term, s.Name, s.Address, s.ContactPerson))
                    .Select(s => Out(context.Request, s)));
            });

            // A reference list by namespace and name, e.g. smartservice / FacilityType.
            api.MapGet("/ReferenceList/dropdown", (HttpContext context) =>
            {
                var key = $"{Store.Query(context, "nameSpace")}.{Store.Query(context, "name")}";
                var list = referenceLists.FirstOrDefault(r => string.Equals(r.Key, key, StringComparison.OrdinalIgnoreCase)).Value;
                return list == null ? Store.Error(404, "No reference list " + key) : Store.Ok(list);
            });

            api.MapGet("/api/CommentApi/GetAll", (HttpContext context) =>
            {
                lock (store.Lock)
                    return Store.Ok(comments.Where(c => !c.InactiveFlag).OrderBy(c => c.PostedDate).Select(c => Out(context.Request, c)).ToList());
            });

            // A new comment, rating (1-5) or like by the signed-in user; an ImageBase64 photo is
            // stored as a file and linked by ImageId.
            api.MapPost("/api/CommentApi/PostEntity", async (HttpContext context) =>
            {
                var comment = await Store.ReadBody<Comment>(context);
                if (comment == null || string.IsNullOrWhiteSpace(comment.OwnerId))
                    return Store.Error(400, "OwnerId is required");
                if (comment.Rating < 0 || comment.Rating > 5)
                    return Store.Error(400, "Rating must be between 0 and 5");
                if (string.IsNullOrWhiteSpace(comment.Text) && string.IsNullOrEmpty(comment.ImageBase64) && comment.Rating == 0)
                    return Store.Error(400, "A comment needs a text, a photo or a rating");
                var me = Store.Me(context);
                if (!string.IsNullOrEmpty(comment.ImageBase64))
                {
                    byte[] bytes;
                    try { bytes = Convert.FromBase64String(comment.ImageBase64); }
                    catch (FormatException) { return Store.Error(400, "ImageBase64 is not base64"); }
                    comment.ImageId = store.AddFile($"comment-{Guid.NewGuid():N}.jpg", bytes, me.Id).Id;
                }
                comment.ImageBase64 = null;
                comment.VideoBase64 = null;
                comment.HoursAgo = 0;
                comment.Id = comment.Id == Guid.Empty ? Guid.NewGuid() : comment.Id;
                comment.PostedByUserId = me.Id;
                comment.PostedByAlias = string.IsNullOrWhiteSpace(comment.PostedByAlias) ? me.FullName : comment.PostedByAlias;
                comment.PostedDate = Store.Now;
                comment.LastUpdatedTimestamp = Store.Now;
                lock (store.Lock)
                {
                    if (comments.Any(c => c.Id == comment.Id))
                        return Store.Error(409, "A comment with this Id exists");
                    comments.Add(comment);
                }
                return Store.Ok(Out(context.Request, comment));
            });

            // Changes the text, rating or privacy of the signed-in user's own comment (an unlike
            // sets Rating 0).
            api.MapPut("/api/CommentApi/PutEntity", async (HttpContext context) =>
            {
                var changed = await Store.ReadBody<Comment>(context);
                if (changed == null)
                    return Store.Error(400, "A comment is required");
                if (changed.Rating < 0 || changed.Rating > 5)
                    return Store.Error(400, "Rating must be between 0 and 5");
                var me = Store.Me(context);
                lock (store.Lock)
                {
                    var comment = comments.FirstOrDefault(c => c.Id == changed.Id);
                    if (comment == null)
                        return Store.Error(404, "No comment " + changed.Id);
                    if (comment.PostedByUserId != me.Id)
                        return Store.Error(403, "Only the poster can change a comment");
                    comment.Text = changed.Text;
                    comment.Rating = changed.Rating;
                    comment.IsPrivate = changed.IsPrivate;
                    comment.LastUpdatedTimestamp = Store.Now;
                    return Store.Ok(Out(context.Request, comment));
                }
            });
        }
    }
}
