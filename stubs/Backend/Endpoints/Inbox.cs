// The backend stand-in, inbox part (009 InboxService): notifications (plain, HTML, with
// attachments, read and unread), since a time or matching a term.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RenvaNo.Backend.Endpoints
{
    public static class InboxEndpoints
    {
        /// <summary>An attachment has its own id (the app reads it as a Guid) and points at a stored file.</summary>
        public sealed class Attachment
        {
            public Guid Id { get; set; }
            public long FileId { get; set; }
            public string FileName { get; set; }
        }

        public sealed class Notification
        {
            public Guid Id { get; set; }
            public string Title { get; set; }
            public string Message { get; set; }
            public int NotificationType { get; set; }
            public string Icon { get; set; }
            /// <summary>Seed: when it was sent, in hours before the backend started.</summary>
            public double HoursAgo { get; set; }
            public bool Opened { get; set; }
            public string DeepLink { get; set; }
            public Guid? IncidentId { get; set; }
            public long? PictureId { get; set; }
            public string ExternalUrl { get; set; }
            public List<Attachment> Attachments { get; set; } = new List<Attachment>();
        }

        private static object Out(HttpRequest request, Store store, Notification n) => new
        {
            n.Id,
            n.Title,
            n.Message,
            n.NotificationType,
            n.Icon,
            NotificationDate = store.HoursAgo(n.HoursAgo),
            LastUpdatedTimestamp = store.HoursAgo(n.HoursAgo),
            n.Opened,
            n.DeepLink,
            n.IncidentId,
            PicUrl = Store.FileUrl(request, n.PictureId),
            n.ExternalUrl,
            Attachments = n.Attachments.Select(a => new { a.Id, a.FileName })
        };

        public static void Map(WebApplication app, Store store)
        {
            var notifications = store.Section<List<Notification>>("notifications") ?? new List<Notification>();
            var api = store.RequireToken(app.MapGroup(""));

            // Newest first. ?lastUpdatedTime= keeps those sent since then (the app writes its local
            // time with a "Z" after it, so the time is read as written); ?term= keeps those whose
            // title or message holds the term.
            api.MapGet("/api/NotificationApi/GetAll", (HttpContext context) =>
            {
                var since = DateTime.MinValue;
                var sinceText = Store.Query(context, "lastUpdatedTime");
                if (sinceText != null && !DateTime.TryParse(sinceText.TrimEnd('Z', 'z'), CultureInfo.InvariantCulture, DateTimeStyles.None, out since))
                    return Store.Error(400, "lastUpdatedTime is not a date: " + sinceText);
                var term = Store.Query(context, "term");
                return Store.Ok(notifications
                    .Where(n => store.HoursAgo(n.HoursAgo) >= since)
                    .Where(n => term == null || Store.Holds(term, n.Title, n.Message))
                    .OrderBy(n => n.HoursAgo)
                    .Select(n => Out(context.Request, store, n)));
            });

            // An attachment by its id: the stored file it points at. Public, as the other downloads.
            app.MapGet("/StoredFile/Download/{id:guid}", (Guid id) =>
            {
                var attachment = notifications.SelectMany(n => n.Attachments).FirstOrDefault(a => a.Id == id);
                var file = attachment == null ? null : store.GetFile(attachment.FileId);
                return Store.FileOr404(file, "No attachment " + id);
            });
        }
    }
}
