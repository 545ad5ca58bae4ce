// The backend stand-in, home part (008 HomeService): banner pictures and the app update check.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RenvaNo.Backend.Endpoints
{
    public static class HomeEndpoints
    {
        public sealed class Banner
        {
            public System.Guid Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string WebViewUri { get; set; }
            public long BannerImageId { get; set; }
            public bool InactiveFlag { get; set; }
        }

        public sealed class AppUpdate
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public int OsType { get; set; }
            public string VersionNo { get; set; }
            public string GoogleSenderID { get; set; }
            public string AppStoreUrl { get; set; }
        }

        public static void Map(WebApplication app, Store store)
        {
            var banners = store.Section<List<Banner>>("banners") ?? new List<Banner>();
            var updates = store.Section<List<AppUpdate>>("appUpdates") ?? new List<AppUpdate>();

            // The latest version for an OS (1 Android, 2 iOS); public, as the app may ask before
            // anyone signs in.
            app.MapGet("/api/AppUpdateApi/GetAppUpdate", (HttpContext context) =>
            {
                if (!int.TryParse(Store.Query(context, "osType"), out var osType))
                    return Store.Error(400, "osType is required (1 Android, 2 iOS)");
                var update = updates.FirstOrDefault(u => u.OsType == osType);
                return update == null ? Store.Error(404, "No update for OS type " + osType) : Store.Ok(update);
            });

            var api = store.RequireToken(app.MapGroup(""));
            api.MapGet("/api/BannerPictureApi/GetAll", () =>
                Store.Ok(banners.Where(b => !b.InactiveFlag)));
        }
    }
}
