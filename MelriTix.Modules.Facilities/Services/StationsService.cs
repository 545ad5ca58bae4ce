using Acr.UserDialogs;
using Akavache;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Helpers;
using MelriTix.Core.Models;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Facilities.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace MelriTix.Modules.Facilities.Services
{
    public class StationsService : BaseDataService, IStationsService
    {
        private readonly ApiClient _apiClient;
        public StationsService() : base()
        {
            _apiClient = new ApiClient();
        }

        /// <summary>
        /// Get a list of all Stations
        /// </summary>
        /// <returns>List of Stations</returns>
        public IObservable<IEnumerable<Station>> GetFullList()
        {
            // GetAndFetchLatest can emit twice: once with the cached "facilities" value if one
            // exists, then again with the fetched result. Subscribers must handle repeated values.
            return BlobCacheProvider.SheshaBlobCache.GetAndFetchLatest("facilities", GetStationsAsync);
        }

        /// <summary>
        /// Group a list of stations by their region.
        /// </summary>
        /// <param name="items">Stations to group</param>
        /// <returns>Grouped List</returns>
        public IEnumerable<ItemPickerListGrouping<string, Station>> GroupListAsync(List<Station> items)
        {
            // The regions are sorted before grouping so the groups come out in RegionId order.
            // Inside each group, stations are sorted by Name.
            return items.OrderBy(station => station.RegionId)
                    .GroupBy(station => station.RegionId)
                    .Select(
                        facilityGroup => new ItemPickerListGrouping<string, Station>(
                            facilityGroup.Key,
                            facilityGroup.OrderBy(e => e.Name)));
        }

        /// <summary>
        /// Query a station list.
        /// </summary>
        /// <param name="query"></param>
        /// <returns>List of Stations</returns>
        public IEnumerable<Station> QueryList(IEnumerable<Station> list, string query)
        {
            // Both the query and each field are lower-cased, so matching ignores case. Null or
            // empty fields are skipped rather than throwing. A null query throws here.
            query = query.ToLower();
            return list.Where(e =>
                (!string.IsNullOrEmpty(e.Name) && e.Name.ToLower().Contains(query)) ||
                (!string.IsNullOrEmpty(e.Address) && e.Address.ToLower().Contains(query)) ||
                (!string.IsNullOrEmpty(e.Address) && e.Address.ToLower().Contains(query)) ||
                 (!string.IsNullOrEmpty(e.ContactPerson) && e.ContactPerson.ToLower().Contains(query))

            ).ToList();
        }

        /// <summary>
        /// Get Enumerable of Stations from MelriTix server.
        /// </summary>
        /// <returns></returns>
        private async Task<IEnumerable<Station>> GetStationsAsync()
        {
            // This reads the cached "facilities" list first. It is the fallback both when the
            // device is offline and when the server call fails or returns null.
            var facilities = await MelriTix.Core.Helpers.AkavacheHelperMethods<Station, Guid>.GetObject("facilities");
            if (IsConnected)
            {
                return await ExecuteRemote(async () =>
                {
                    // The trailing slash is trimmed from BackendUrl before it is combined with the
                    // relative path.
                    var apiRequest = new ApiParameters(BackendUrl.TrimEnd('/'), "api/StationApi/GetAll");
                    apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                    var result = await _apiClient.GetResponse<List<Station>>(apiRequest, AccessToken, HttpMethod.Get);
                    if (result.HasError || result.Result == null)
                    {
                        // When the server call fails, cached stations are filtered the same way as
                        // server ones. Only active stations are kept, ordered by ascending
                        // Distance.
                        return facilities.Where(r => r.InactiveFlag == false).OrderBy(r => r.Distance).ToList();
                    }
                    return result.Result.Where(r => r.InactiveFlag == false).OrderBy(r => r.Distance).ToList();
                });
            }
                // Offline path. Callers always get active stations sorted by Distance, whether the
                // data came from the server or the cache.
                return facilities.Where(r => r.InactiveFlag == false).OrderBy(r => r.Distance).ToList();
        }

        public async Task<List<Station>> SearchStationsAsync(string term)
        {
            return await ExecuteRemote(async () =>
            {
                var apiRequest = new ApiParameters(BackendUrl, "api/StationApi/GetAll");
                apiRequest.AddParameter("term", term);
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                var result = await _apiClient.GetResponse<List<Station>>(apiRequest, AccessToken);
                return result.Result;
            });
        }

        #region Comment
        /// <summary>
        /// Save a Comment.
        /// </summary>
        /// <param name="comment"></param>
        /// <returns></returns>
        public async Task<Comment> SaveCommentAsync(Comment comment)
        {
            return await ExecuteRemote(async () =>
            {
                //Add Comment
                var apiRequest = new ApiRequestBody<Comment>(BackendUrl.TrimEnd('/'), "api/CommentApi/PostEntity", comment);
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                var result = await _apiClient.PostResponse<Comment, Comment>(apiRequest, AccessToken, HttpMethod.Post);
                // The cache is only appended to when the post returned a saved comment. A failed
                // post leaves the "Comments" cache untouched.
                if (result.Result != null)
                {
                    //Update cache with new comment
                    var currentComments = await BlobCacheProvider.SheshaBlobCache.GetOrFetchObject("Comments", GetAllComments);
                    currentComments.Add(result.Result);
                    await BlobCacheProvider.SheshaBlobCache.InsertObject("Comments", currentComments);
                }
                return result.Result;
            });
        }

        /// <summary>
        /// Get a list of comments by entityId
        /// </summary>
        /// <param name="facilityId"></param>
        /// <returns>List of Comments</returns>
        public IObservable<List<Comment>> GetCommentsAsync(string facilityId)
        {
            var comments = GetLatest();
            // All comments are fetched and cached once, then filtered by OwnerId on the device for
            // each facility.
            return comments.Select(e => e.Where(x => x.OwnerId == facilityId).ToList());
        }


        // Get Comment latest from cache.
        private IObservable<List<Comment>> GetLatest()
        {
            return BlobCacheProvider.SheshaBlobCache.GetAndFetchLatest("Comments", GetAllComments);
        }

        /// <summary>
        /// Get a list of all Comments.
        /// </summary>
        /// <returns>List of Comments</returns>
        private async Task<List<Comment>> GetAllComments()
        {
            return await ExecuteRemote(async () =>
            {
                // The loading dialog is shown for the whole fetch and closed when it ends, also
                // when GetResponse throws.
                using (UserDialogs.Instance.Loading("Loading data..."))
                {
                    var apiRequest = new ApiParameters(BackendUrl.TrimEnd('/'), "api/CommentApi/GetAll");
                    apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                    ApiResponse<List<Comment>> response = await _apiClient.GetResponse<List<Comment>>(apiRequest, AccessToken, HttpMethod.Get);
                    // A null result becomes an empty list, so callers and the cache never hold null.
                    return response.Result ?? new List<Comment>();
                }
            });
        }

        #endregion Comment

        /// <summary>
        /// Get a list Of Reference List.
        /// </summary>
        public async Task<List<ReferenceList>> FacilityReferenceList()
        {
            // GetOrFetchObject fetches only when "facilityType" is not cached. After the first
            // success, the list is never refreshed here.
            var facilityTypes = await BlobCacheProvider.SheshaBlobCache
                .GetOrFetchObject("facilityType", FacilityReferenceListAsync);
            // The empty list of a failed fetch is not kept, so the next call asks the server again.
            if (facilityTypes.Count == 0)
                await BlobCacheProvider.SheshaBlobCache.InvalidateObject<List<ReferenceList>>("facilityType");
            return facilityTypes;
        }

        /// <summary>
        /// Get a list of Reference List From the Server.
        /// </summary>
        /// <returns>Enumerable of Reference List</returns>
        private async Task<List<ReferenceList>> FacilityReferenceListAsync()
        {
            return await ExecuteRemote(async () =>
            {
                var apiRequest = new ApiParameters(BackendUrl, "ReferenceList/dropdown?nameSpace=smartservice&name=FacilityType");
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                var result = await _apiClient.GetResponse<List<ReferenceList>>(apiRequest, AccessToken);
                // On an error an empty list is returned; FacilityReferenceList drops it from the
                // cache again.
                if (result.HasError) { return new List<ReferenceList>(); }
                return result.Result;
            });
        }

        /// <summary>
        /// Get a list of Faciltites By Type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IObservable<IEnumerable<Station>> GetFacilityList(int type = 1)
        {
            // The type only changes the cache key. The fetch is always GetStationsAsync, so every
            // type key holds the same full active-station list.
            return BlobCacheProvider.SheshaBlobCache.GetAndFetchLatest($"facility_{type}", GetStationsAsync);
        }

        /// <summary>
        /// Get a list of Faciltites Current List of Faciltites.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public async Task<IEnumerable<Station>> GetCurrentFacilityListAsync(int type = 1)
        {
            // The keys are read up front so the per-type cache can be checked without GetObject
            // throwing when the key is missing.
            var keys = await BlobCacheProvider.SheshaBlobCache.GetAllKeys();
            if (IsConnected)
            {
                var result = await GetStationsAsync();
                // Count() of zero means no active stations reached GetStationsAsync. That happens
                // when the server list and the cached "facilities" fallback both have nothing
                // active. In that case the last saved list for this type is served instead of
                // being overwritten with an empty one.
                if (result.Count() == 0)
                {
                    if (keys.Contains($"facility_{type}"))
                    {
                        return await BlobCacheProvider.SheshaBlobCache.GetObject<List<Station>>($"facility_{type}");
                    }
                    else
                    {
                        return new List<Station>();
                    }
                }

                // The list is saved under the per-type key only when it has at least one station.
                // So an empty fetch never wipes the offline copy for this type.
                await BlobCacheProvider.SheshaBlobCache.InsertObject($"facility_{type}", result.ToList());
                return result;
            }
            else
            {
                if (keys.Contains($"facility_{type}"))
                {
                    return await BlobCacheProvider.SheshaBlobCache.GetObject<List<Station>>($"facility_{type}");
                }
                else
                {
                    return new List<Station>();
                }
            }
        }
    }
}
