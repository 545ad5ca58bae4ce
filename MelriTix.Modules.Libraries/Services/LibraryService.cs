/*
 * Fetches library items, content-library entries, comments and users from the backend and keeps
 * them in the Akavache blob cache, with most backend calls wrapped in the base class's
 * ExecuteRemote. Observable reads use GetAndFetchLatest, which emits the cached value first and
 * then the freshly fetched one. Content-library entries go the other way: SyncRootFolders writes
 * the full list under "LibraryContents", while GetAllLibraryContentAsync and SearchAsync read only
 * that cache. Writes post to the backend and then refresh or patch the matching cached collection.
 */
using Akavache;
using MoreLinq;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Helpers;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Modules.Libraries.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Reactive.Threading.Tasks;
using MelriTix.Core.Models;
using MelriTix.Core.Extensions;
using FormsToolkit;

namespace MelriTix.Modules.Libraries.Services
{
    public class LibraryService : BaseDataService, ILibraryService
    {
        /// <summary>
        /// Shared by every request method. AddLibraryContentAsync and SaveCommentAsync replace it
        /// with a new instance, so later calls use whichever instance was created last.
        /// </summary>
        ApiClient _apiClient;

        public LibraryService()
        {
            _apiClient = new ApiClient();
        }

        public IObservable<IEnumerable<LibraryItem>> GetAllLibraries()
        {
            // The fetched list is written back under "Libraries", so the next subscriber sees it
            // as the cached value.
            return BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest("Libraries", () => GetLibraries());
        }

        public async Task SyncRootFolders()
        {
            // Holds the previous cached list so the catch block can write it back if the refresh
            // fails part way.
            IEnumerable<LibraryContent> localContents = new List<LibraryContent>();
            string cacheName = "LibraryContents";
            // The keys are checked first because Akavache's GetObject throws for a missing key,
            // while GetAllKeys does not.
            var keys = await BlobCacheProvider.LorverelBlobCache.GetAllKeys();
            bool keyExist = keys.Contains(cacheName);

            try
            {
                if (keyExist)
                {
                    localContents = await BlobCacheProvider.LorverelBlobCache.GetObject<IEnumerable<LibraryContent>>(cacheName);                 
                }

                // Passing true makes an error response throw inside the request and is forwarded
                // to ExecuteRemote, so a failed fetch can reach the catch block instead of caching
                // an empty list.
                var contents = await GetContentLibraries(true);
                await BlobCacheProvider.LorverelBlobCache.InsertObject(cacheName, contents);
                // Sent only after the new list is stored, so listeners reload from fresh data.
                MessagingService.Current.SendMessage("reloadHomeLibrary");
            }
            catch (Exception e)
            {
                e.Print();

                // The earlier snapshot is restored only when one existed. On a first run that
                // fails, the key stays absent and readers get an empty list.
                if (keyExist)
                {
                    await BlobCacheProvider.LorverelBlobCache.InsertObject<IEnumerable<LibraryContent>>(cacheName, localContents);
                }
            }
        }

        public async Task<IEnumerable<LibraryContent>> GetAllLibraryContentAsync(string folderId = null)
        {
            string cacheName = "LibraryContents";
            // A missing key yields an empty list, so this never calls the backend.
            var contents = await BlobCacheProvider.LorverelBlobCache.GetOrCreateObject(cacheName, () => new List<LibraryContent>());

            // A non-null folderId selects that folder's direct children. A null folderId selects
            // root items, whose FolderId is null or the empty Guid string. For example, with
            // folderId null, an item whose FolderId is "00000000-0000-0000-0000-000000000000" is
            // kept.
            contents = contents.Where(e => (folderId != null && e.FolderId == folderId) || (folderId == null && (e.FolderId == null || e.FolderId == Guid.Empty.ToString()))).ToList();

            return contents;
        }

        async Task<IEnumerable<LibraryContent>> GetContentLibraries(bool throwExpection = false)
        {
            // The null second argument and the flag are passed straight to ExecuteRemote.
            return await ExecuteRemote<List<LibraryContent>>(async () =>
            {
                var apiRequest = new ApiParameters(BackendUrl.TrimEnd('/'), "api/v2/ContentLibraries/All");
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                var response = await _apiClient.GetResponse<ResultModel<List<LibraryContent>>>(apiRequest, AccessToken, HttpMethod.Get);

                if (throwExpection && response.HasError)
                {
                    throw new Exception(response.Error.ReasonPhrase);
                }
                // A successful wrapper with no Data becomes an empty list rather than null.
                return response.Result.Data ?? new List<LibraryContent>();
            }, null, throwExpection);
        }


        async Task<IEnumerable<LibraryItem>> GetLibraries()
        {
            return await ExecuteRemote<List<LibraryItem>>(async () =>
            {
                var apiRequest = new ApiParameters(BackendUrl.TrimEnd('/'), "api/LibraryItemApi/GetAll");
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                var response = await _apiClient.GetResponse<List<LibraryItem>>(apiRequest, AccessToken, HttpMethod.Get);
                // This endpoint returns a bare list, not the ResultModel wrapper used for content
                // libraries.
                return response.Result ?? new List<LibraryItem>();
            });
        }

        /// <summary>
        /// Callers get no completion or result. The post's response is never read.
        /// </summary>
        public async void PostLibraryDownloadAudit(LibraryDownloadAudit libraryDownloadAudit)
        {
            var apiRequestBody = new ApiRequestBody<LibraryDownloadAudit>(BackendUrl.TrimEnd('/'), "api/LibraryDownloadAuditApi/PostDownloadAudit", libraryDownloadAudit);
            apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");
            _apiClient.PostResponse<LibraryDownloadAudit, string>(apiRequestBody, LorverelSettings.Token, HttpMethod.Post);
        }

        public async Task<List<LibraryItem>> SearchLibraryItemAsync(string term)
        {   
            return await ExecuteRemote<List<LibraryItem>>(async () =>
            {
                // This uses the same endpoint as GetLibraries but adds a term parameter and an
                // untrimmed BackendUrl. It returns Result as is, without a fallback to an empty
                // list.
                var apiRequest = new ApiParameters(BackendUrl, "api/LibraryItemApi/GetAll");
                apiRequest.AddParameter("term", term);
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                var result = await _apiClient.GetResponse<List<LibraryItem>>(apiRequest, AccessToken);
                return result.Result;
            });
        }

        public async Task<List<LibraryContent>> SearchAsync(string term, string folderId = null)
        {
            IEnumerable<LibraryContent> results = await GetAllLibraryContentAsync(folderId);                
            // Lowercasing both sides gives a case-insensitive substring match, so "rep" matches
            // "Quarterly Report". The search covers only the cached items in the chosen folder
            // scope, not its subfolders.
            results = results.Where(e => e.Name.ToLower().Contains(term.ToLower()));
            return results.ToList();
        }

        public async Task<List<PostItem>> GetRemotePostsAsync(string libraryId)
        {
            var apiRequest = new ApiParameters(BackendUrl.TrimEnd('/'), $"api/LibraryApi/getpostitems?libraryId={libraryId}");
            apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
            // This call is not wrapped in ExecuteRemote. An error response is turned into an empty
            // list below instead.
            var result = await _apiClient.GetResponse<List<PostItem>>(apiRequest, LorverelSettings.Token);
            if (result.HasError)
            {
                return new List<PostItem>();
            }

            return result.Result;
        }

        public async Task<List<CommentItem>> GetRemoteCommentsAsync(string postId)
        {
            var apiRequest = new ApiParameters(BackendUrl.TrimEnd('/'), $"api/LibraryApi/GetComment?postId={postId}");
            apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
            var result = await _apiClient.GetResponse<List<CommentItem>>(apiRequest, LorverelSettings.Token);
            if (result.HasError)
            {
                return new List<CommentItem>();
            }

            return result.Result;
        }

        public async Task<CommentItem> PostRemoteCommentAsync(CommentItem comment)
        {
            var apiRequestBody = new ApiRequestBody<CommentItem>(BackendUrl.TrimEnd('/'), "api/LibraryApi/PostComment", comment);
            apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");
            var response = await _apiClient.PostResponse<CommentItem, CommentItem>(apiRequestBody, LorverelSettings.Token, HttpMethod.Post);
            // Callers get null on an error response and must check for it.
            if (response.HasError) return null;

            return response.Result;
        }

        /// <summary>
        /// This overload posts a like to PostLike despite the method name, and returns Result
        /// without checking HasError.
        /// </summary>
        public async Task<LikeItem> PostRemoteCommentAsync(LikeItem likeItem)
        {
            var apiRequestBody = new ApiRequestBody<LikeItem>(BackendUrl.TrimEnd('/'), "api/LibraryApi/PostLike", likeItem);
            apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");
            var response = await _apiClient.PostResponse<LikeItem, LikeItem>(apiRequestBody, LorverelSettings.Token, HttpMethod.Post);

            return response.Result;
        }

        #region Content Library

        public async Task<LibraryContent> AddLibraryContentAsync(LibraryContent libraryContent)
        {
            return await ExecuteRemote<LibraryContent>(async () =>
            {
                _apiClient = new ApiClient();
                var apiRequestBody = new ApiRequestBody<LibraryContent>(BackendUrl.TrimEnd('/'), "api/v2/ContentItems", libraryContent);
                apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");
                var response = await _apiClient.PostResponse<LibraryContent, LibraryContent>(apiRequestBody, LorverelSettings.Token, HttpMethod.Post);

                if (!response.HasError)
                {
                    // After a successful create, the whole content list is re-fetched into the
                    // cache and the home library reload message is sent. Only then is the created
                    // item returned.
                    await SyncRootFolders();
                    return response.Result;
                }

                // Callers get null when the backend reports an error.
                return null;
            });
        }

        #endregion

        #region Comment Repository

        private async Task<List<Comment>> GetAllComments()
        {
            return await ExecuteRemote<List<Comment>>(async () =>
            {
                var apiRequest = new ApiParameters(BackendUrl.TrimEnd('/'), "api/CommentApi/GetAll");
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                var response = await _apiClient.GetResponse<List<Comment>>(apiRequest, AccessToken, HttpMethod.Get);
                return response.Result ?? new List<Comment>();
            });
        }

        public async Task<Comment> SaveCommentAsync(Comment comment)
        {
            return await ExecuteRemote<Comment>(async () =>
            {
                _apiClient = new ApiClient();
                var apiRequestBody = new ApiRequestBody<Comment>(BackendUrl.TrimEnd('/'), "api/CommentApi/PostEntity", comment);
                apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");
                var response = await _apiClient.PostResponse<Comment, Comment>(apiRequestBody, AccessToken, HttpMethod.Post);
                var result = response.Result;

                if(result != null)
                {
                    // If "Comments" is not cached yet, the full list is fetched from the server
                    // first, and the new comment is then appended and stored.
                    var old = await BlobCacheProvider.LorverelBlobCache.GetOrFetchObject("Comments", () => GetAllComments());
                    old.Add(result);
                    await BlobCacheProvider.LorverelBlobCache.InsertObject("Comments", old);
                }

                return result;
            });
        }

        public async Task<Comment> UpdateCommentAsync(Comment comment)
        {
            return await ExecuteRemote<Comment>(async () =>
            {   
                var apiRequestBody = new ApiRequestBody<Comment>(BackendUrl.TrimEnd('/'), "api/CommentApi/PutEntity", comment);
                apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");
                // The update goes through PostResponse, but with HttpMethod.Put to the PutEntity
                // endpoint.
                var response = await _apiClient.PostResponse<Comment, Comment>(apiRequestBody, AccessToken, HttpMethod.Put);
                var result = response.Result;

                if(result != null)
                {
                    var old = await BlobCacheProvider.LorverelBlobCache.GetOrFetchObject("Comments", () => GetAllComments());
                    // The updated comment replaces the cached one with the same identity.
                    old.RemoveAll(c => c.Id == result.Id);
                    old.Add(result);
                    await BlobCacheProvider.LorverelBlobCache.InsertObject("Comments", old);
                }

                return result;
            });
        }

        public IObservable<List<Comment>> GetCommentsAsync(string libraryContentId)
        {
            var comments = GetLatest();
            // Emits once per value from GetLatest, cached then fresh, each time keeping only
            // comments whose OwnerId equals the given content id.
            return comments.Select(e => e.Where(x => x.OwnerId == libraryContentId).ToList());
        }

        private IObservable<List<Comment>> GetLatest()
        {
            var blobCache = BlobCacheProvider.LorverelBlobCache;

            // The method group is passed as the fetch function, and its result replaces the cached
            // "Comments" list.
            return blobCache.GetAndFetchLatest("Comments", GetAllComments);
        }

        #endregion

        #region User Repository

        public IObservable<IEnumerable<UserModel>> GetUsers()
        {
            return BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest("attendees", GetUsersAsync);
        }

        private async Task<IEnumerable<UserModel>> GetUsersAsync()
        {
            // The cached users are read before the connectivity check so every fallback path below
            // has them.
            var cachedUsers = await AkavacheHelperMethods<UserModel, long>.GetObject("attendees");

            if (IsConnected)
            {
                return await ExecuteRemote<IEnumerable<UserModel>>(async () =>
                {
                    var apiRequest = new ApiParameters(BackendUrl, "api/v2/users");
                    apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                    var response = await _apiClient.GetResponse<RemoteUsersModel>(apiRequest, AccessToken);

                    if (!response.HasError)
                    {
                        // Only users with a non-blank FullName are saved, but the unfiltered list
                        // is returned. For example, 10 fetched users with 2 blank names store 8
                        // and return 10, inactive ones included.
                        await AkavacheHelperMethods<UserModel, long>.SaveListItems("attendees", response.Result.data.Where(r => !string.IsNullOrWhiteSpace(r.FullName)).ToList());
                        return response.Result.data;
                    }

                    // On an error response, and offline below, the result comes from the cache
                    // with inactive users removed.
                    return cachedUsers.Where(r => !r.InactiveFlag);
                });
            }

            return cachedUsers.Where(r => !r.InactiveFlag);
        }

        #endregion

    }
}
