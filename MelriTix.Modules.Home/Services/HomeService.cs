/*
 * Fetches the banner list from the backend, downloads each banner's image as Base64, and stores
 * the list in a blob cache under the key "Banners". When offline, or when the server returns no
 * list, banners come from that cache instead, or as an empty list if nothing was stored. A second
 * call fetches the app update record for the running platform and writes it into the shared
 * settings before returning it.
 */
using Akavache;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Models;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MelriTix.Modules.Home.Services
{
    public class HomeService : BaseDataService, IHomeService
    {
        #region Construtors

        private readonly ApiClient _apiClient;

        public HomeService()
        {
            _apiClient = new ApiClient();
        }

        #endregion

        public async Task<List<BannerImage>> GetBannerPictures() 
        {
            // Keys are read once here, so both the offline path and the online fallback can check
            // for a cached list.
            var allKeys = await BlobCacheProvider.LorverelBlobCache.GetAllKeys();

            async Task<List<BannerImage>> OnlineAction() 
            {
                // Trailing slashes are trimmed from the backend address before it is combined with
                // the API path.
                var apiRequest = new ApiParameters(BackendUrl.TrimEnd(new[] { '/' }), "api/BannerPictureApi/GetAll");
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                var result = await _apiClient.GetResponse<List<BannerImage>>(apiRequest, AccessToken, HttpMethod.Get);

                if (result.Result != null)
                {
                    var dependencyDownloader = DependencyService.Get<IDownload>();
                    var fileManager = DependencyService.Get<IFileManager>();

                    foreach (var banner in result.Result)
                    {
                        // Banners with id 0 are skipped and keep whatever ImageBase64 the server
                        // sent.
                        if (banner.BannerImageId != 0)
                        {
                            var url = $"{LorverelSettings.BackendUrl}/File/Download/{banner.BannerImageId}?size=2000";
                            var filePath = await dependencyDownloader.DownloadFileAsync(url, banner.Name ?? "");

                            // A blank path from the downloader leaves this banner's image fields
                            // unchanged.
                            if (!string.IsNullOrWhiteSpace(filePath))
                            {
                                var file = fileManager.LoadFileToBufer(filePath, false);
                                banner.ImageBase64 = System.Convert.ToBase64String(file);
                                banner.FilePath = filePath;
                            }
                        }
                    }

                    // The whole list, with images, replaces the cached copy, so later offline
                    // calls return this fetch.
                    await BlobCacheProvider.LorverelBlobCache.InsertObject("Banners", result.Result);
                    dependencyDownloader = null;

                    return result.Result;
                }
                else
                {
                    List<BannerImage> items;

                    // A null server result falls back to the cached list, or to an empty list if
                    // none was cached.
                    if (allKeys.Contains("Banners"))
                    {
                        items = await BlobCacheProvider.LorverelBlobCache.GetObject<List<BannerImage>>("Banners");
                    }
                    else
                    {
                        items = new List<BannerImage>();
                    }

                    return items;
                }
            }

            if (IsConnected)
            {
                return await ExecuteRemote(OnlineAction, null, false);
            }

            // Offline, the cache is read directly, with the same empty-list default as the online
            // fallback.
            if (allKeys.Contains("Banners"))
            {
                return await BlobCacheProvider.LorverelBlobCache.GetObject<List<BannerImage>>("Banners");
            }

            return new List<BannerImage>();
        }

        public async Task<AppUpdate> GetAppUpdate()
        {
            // The osType query value is 1 on Android and 2 on every other platform.
            var apiRequest = new ApiParameters(BackendUrl, "api/AppUpdateApi/GetAppUpdate?osType=" + (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android
                                     ? "1"
                                     : "2"));
            apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
            var result = await _apiClient.GetResponse<AppUpdate>(apiRequest, AccessToken);
            // Assigned even when null, so an empty result replaces any earlier value.
            LorverelSettings.AppUpdate = result.Result;
            
            return result.Result;
        }
    }
}
