// The backend stand-in, libraries part (010 LibraryService): library contents (folders, PDFs, web
// pages, videos, gallery images), the older library items, download audits, posts with their
// comments and likes, and gallery uploads. Gallery comments and likes go through CommentApi
// (Facilities.cs); the users list through api/v2/users (Contacts.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RenvaNo.Backend.Endpoints
{
    public static class LibrariesEndpoints
    {
        /// <summary>LibraryContent.Type of a folder; other types are items.</summary>
        private const int FolderType = 1;
        private const int ItemType = 2;
        /// <summary>LibraryContentType of a PDF (a download) and of an image (an image source).</summary>
        private const int PdfContent = 1;
        private const int ImageContent = 4;

        public sealed class LibraryContent
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string FolderId { get; set; }
            public int Type { get; set; }
            public string Description { get; set; }
            public int? CanExport { get; set; }
            public int? AllowCommenting { get; set; }
            public int? AllowLiking { get; set; }
            public string DefaultMobileRenderer { get; set; }
            public int? Visibility { get; set; }
            public string Icon { get; set; }
            public string ImageIconUrl { get; set; }
            public int? LibraryContentType { get; set; }
            public int? PublicationStatus { get; set; }
            public string ContentUrl { get; set; }
            public bool IsCreatedFromBackend { get; set; }
            public long? CreatedByUserId { get; set; }
            public byte[] ImageByte { get; set; }
            public string FileExtension { get; set; }
            public long ContentId { get; set; }
            public DateTime CreatedTimestamp { get; set; }
            /// <summary>Seed: when it was added, in hours before the backend started.</summary>
            public double HoursAgo { get; set; }
        }

        public sealed class LibraryItem
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public int? LibraryCategory { get; set; }
            public string LibraryCategoryName { get; set; }
            public int? LibraryContentType { get; set; }
            public string Url { get; set; }
            public long? ContentId { get; set; }
            public string PreviewImage { get; set; }
            public string Folder { get; set; }
            public string LibraryId { get; set; }
            public int CanExport { get; set; }
            public string HintText { get; set; }
            public bool ShowHintText { get; set; }
            public string Icon { get; set; }
            public int OrderIndex { get; set; }
            public bool InactiveFlag { get; set; }
        }

        public sealed class LibraryDownloadAudit
        {
            public long DownloadedById { get; set; }
            public DateTime? DownloadDate { get; set; }
            public long? TargetFlags { get; set; }
            public string LibraryItemName { get; set; }
            public string FileName { get; set; }
        }

        public sealed class Post
        {
            public string Id { get; set; }
            public string LibraryId { get; set; }
            public string PostTitle { get; set; }
            public string PostDescription { get; set; }
            public double HoursAgo { get; set; }
            public long? FileId { get; set; }
            public string FileName { get; set; }
            public long? ImageId { get; set; }
            public int Views { get; set; }
            public List<string> Tags { get; set; } = new List<string>();
            public List<long> LikedBy { get; set; } = new List<long>();
        }

        public sealed class PostComment
        {
            public string PostId { get; set; }
            public long UserId { get; set; }
            public string Text { get; set; }
            public DateTime Posted { get; set; }
            public double HoursAgo { get; set; }
        }

        /// <summary>What the app posts to PostComment (its CommentItem) and PostLike (its LikeItem).</summary>
        public sealed class CommentItem
        {
            public string OwnerId { get; set; }
            public string Description { get; set; }
            public int? Count { get; set; }
        }

        private static object Out(HttpRequest request, LibraryContent c) => new
        {
            c.Id,
            c.Name,
            c.FolderId,
            c.Type,
            c.Description,
            c.CanExport,
            c.AllowCommenting,
            c.AllowLiking,
            c.DefaultMobileRenderer,
            c.Visibility,
            c.Icon,
            c.ImageIconUrl,
            c.LibraryContentType,
            c.PublicationStatus,
            ContentUrl = c.ContentUrl ?? (c.LibraryContentType == PdfContent
                ? Store.DownloadUrl(request, c.ContentId)
                : Store.FileUrl(request, c.ContentId)),
            c.IsCreatedFromBackend,
            c.CreatedByUserId,
            c.FileExtension,
            c.ContentId,
            c.CreatedTimestamp
        };

        private static object Out(HttpRequest request, LibraryItem i) => new
        {
            i.Id,
            i.Name,
            i.Description,
            i.LibraryCategory,
            i.LibraryCategoryName,
            i.LibraryContentType,
            Url = i.Url ?? Store.DownloadUrl(request, i.ContentId),
            i.ContentId,
            i.PreviewImage,
            i.Folder,
            i.LibraryId,
            i.CanExport,
            i.HintText,
            i.ShowHintText,
            i.Icon,
            i.OrderIndex,
            i.InactiveFlag
        };

        public static void Map(WebApplication app, Store store)
        {
            var contents = store.Section<List<LibraryContent>>("libraryContents") ?? new List<LibraryContent>();
            foreach (var c in contents)
                c.CreatedTimestamp = store.HoursAgo(c.HoursAgo);
            var items = store.Section<List<LibraryItem>>("libraryItems") ?? new List<LibraryItem>();
            var posts = store.Section<List<Post>>("posts") ?? new List<Post>();
            var postComments = store.Section<List<PostComment>>("postComments") ?? new List<PostComment>();
            foreach (var c in postComments)
                c.Posted = store.HoursAgo(c.HoursAgo);
            var audits = new List<(Guid Id, long UserId, LibraryDownloadAudit Audit)>();
            var api = store.RequireToken(app.MapGroup(""));

            object CommentOut(HttpRequest request, PostComment c)
            {
                var user = store.FindUser(c.UserId);
                return new
                {
                    OwnerId = c.PostId,
                    Image = Store.FileUrl(request, user?.ImageId),
                    Fullname = user?.FullName,
                    Description = c.Text,
                    DatePosted = c.Posted
                };
            }

            object PostOut(HttpRequest request, Post p, User me) => new
            {
                p.Id,
                p.LibraryId,
                p.FileName,
                LibraryUrl = Store.DownloadUrl(request, p.FileId),
                ImageUrl = Store.FileUrl(request, p.ImageId),
                p.PostTitle,
                p.PostDescription,
                DatePosted = store.HoursAgo(p.HoursAgo),
                PostStatCount = p.Views,
                PostCommentCount = postComments.Count(c => c.PostId == p.Id),
                PostLikeCount = p.LikedBy.Count,
                Liked = p.LikedBy.Contains(me.Id),
                p.Tags
            };

            // Every content: folders and items, each with its folder (null at the root).
            api.MapGet("/api/v2/ContentLibraries/All", (HttpContext context) =>
            {
                lock (store.Lock)
                    return Store.Ok(new
                    {
                        meta = Store.Meta("200", "OK"),
                        data = contents.OrderBy(c => c.Type).ThenBy(c => c.Name).Select(c => Out(context.Request, c)).ToList()
                    });
            });

            // The library items; ?term= keeps those whose name, description or folder holds it.
            api.MapGet("/api/LibraryItemApi/GetAll", (HttpContext context) =>
            {
                var term = Store.Query(context, "term");
                return Store.Ok(items
                    .Where(i => !i.InactiveFlag && (term == null || Store.Holds(term, i.Name, i.Description, i.Folder)))
                    .OrderBy(i => i.OrderIndex)
                    .Select(i => Out(context.Request, i)));
            });

            // Records that the signed-in user opened a library file; answers the audit's id.
            api.MapPost("/api/LibraryDownloadAuditApi/PostDownloadAudit", async (HttpContext context) =>
            {
                var audit = await Store.ReadBody<LibraryDownloadAudit>(context);
                if (audit == null)
                    return Store.Error(400, "An audit is required");
                var me = Store.Me(context);
                audit.DownloadedById = me.Id;
                audit.DownloadDate = audit.DownloadDate ?? Store.Now;
                var id = Guid.NewGuid();
                lock (store.Lock) audits.Add((id, me.Id, audit));
                return Store.Ok(id.ToString());
            });

            // The signed-in user's download audits, oldest first.
            api.MapGet("/api/LibraryDownloadAuditApi/GetAll", (HttpContext context) =>
            {
                var me = Store.Me(context);
                lock (store.Lock)
                    return Store.Ok(audits.Where(a => a.UserId == me.Id).Select(a => a.Audit).ToList());
            });

            // The posts of a library, newest first, with counts and whether the user likes each.
            api.MapGet("/api/LibraryApi/getpostitems", (HttpContext context) =>
            {
                var libraryId = Store.Query(context, "libraryId");
                lock (store.Lock)
                {
                    if (contents.All(c => !string.Equals(c.Id, libraryId, StringComparison.OrdinalIgnoreCase)))
                        return Store.Error(404, "No library " + libraryId);
                    return Store.Ok(posts
                        .Where(p => string.Equals(p.LibraryId, libraryId, StringComparison.OrdinalIgnoreCase))
                        .OrderBy(p => p.HoursAgo)
                        .Select(p => PostOut(context.Request, p, Store.Me(context))).ToList());
                }
            });

            // The comments of a post, newest first.
            api.MapGet("/api/LibraryApi/GetComment", (HttpContext context) =>
            {
                var postId = Store.Query(context, "postId");
                lock (store.Lock)
                {
                    if (posts.All(p => p.Id != postId))
                        return Store.Error(404, "No post " + postId);
                    return Store.Ok(postComments.Where(c => c.PostId == postId).OrderByDescending(c => c.Posted)
                        .Select(c => CommentOut(context.Request, c)).ToList());
                }
            });

            // A comment on a post (OwnerId) by the signed-in user.
            api.MapPost("/api/LibraryApi/PostComment", async (HttpContext context) =>
            {
                var item = await Store.ReadBody<CommentItem>(context);
                if (item == null || string.IsNullOrWhiteSpace(item.Description))
                    return Store.Error(400, "Description is required");
                lock (store.Lock)
                {
                    if (posts.All(p => p.Id != item.OwnerId))
                        return Store.Error(404, "No post " + item.OwnerId);
                    var comment = new PostComment { PostId = item.OwnerId, UserId = Store.Me(context).Id, Text = item.Description.Trim(), Posted = Store.Now };
                    postComments.Add(comment);
                    return Store.Ok(CommentOut(context.Request, comment));
                }
            });

            // Likes a post (OwnerId) for the signed-in user, or takes the like back; answers the
            // post's like count.
            api.MapPost("/api/LibraryApi/PostLike", async (HttpContext context) =>
            {
                var item = await Store.ReadBody<CommentItem>(context);
                var me = Store.Me(context);
                lock (store.Lock)
                {
                    var post = posts.FirstOrDefault(p => p.Id == item?.OwnerId);
                    if (post == null)
                        return Store.Error(404, "No post " + item?.OwnerId);
                    if (!post.LikedBy.Remove(me.Id))
                        post.LikedBy.Add(me.Id);
                    return Store.Ok(new { OwnerId = post.Id, Count = post.LikedBy.Count });
                }
            });

            // A gallery upload: the image bytes (ImageByte) become a file, the content an item of
            // the folder (FolderId) created by the signed-in user.
            api.MapPost("/api/v2/ContentItems", async (HttpContext context) =>
            {
                var posted = await Store.ReadBody<LibraryContent>(context);
                if (posted == null || posted.ImageByte == null || posted.ImageByte.Length == 0)
                    return Store.Error(400, "ImageByte is required");
                var me = Store.Me(context);
                lock (store.Lock)
                {
                    var folder = contents.FirstOrDefault(c => c.Type == FolderType && string.Equals(c.Id, posted.FolderId, StringComparison.OrdinalIgnoreCase));
                    if (folder == null)
                        return Store.Error(404, "No folder " + posted.FolderId);
                    var extension = string.IsNullOrWhiteSpace(posted.FileExtension) ? ".jpg" : "." + posted.FileExtension.TrimStart('.');
                    var number = contents.Count(c => c.FolderId == folder.Id) + 1;
                    var file = store.AddFile($"photo-{number}{extension}", posted.ImageByte, me.Id);
                    var content = new LibraryContent
                    {
                        Id = Guid.NewGuid().ToString(),
                        Name = string.IsNullOrWhiteSpace(posted.Name) ? $"Photo {number}" : posted.Name,
                        FolderId = folder.Id,
                        Type = ItemType,
                        Description = posted.Description,
                        CanExport = posted.CanExport,
                        AllowCommenting = posted.AllowCommenting,
                        AllowLiking = posted.AllowLiking,
                        Visibility = posted.Visibility,
                        LibraryContentType = posted.LibraryContentType ?? ImageContent,
                        PublicationStatus = 1,
                        IsCreatedFromBackend = false,
                        CreatedByUserId = me.Id,
                        FileExtension = extension.TrimStart('.'),
                        ContentId = file.Id,
                        CreatedTimestamp = Store.Now
                    };
                    contents.Add(content);
                    return Store.Ok(Out(context.Request, content));
                }
            });
        }
    }
}
