/*
 * Serves contacts and users by pairing an Akavache blob cache with backend API calls made through
 * one ApiClient. The observable entry points hand the cache key and a fetch method to
 * GetAndFetchLatest, which emits any cached value and then the fetched one. Each fetch method
 * first reads its cached copy, calls the backend only when IsConnected, and returns the cached
 * copy when offline or when the call reports an error. Connections are kept under the
 * "connections" key and users under "attendees". Most paths drop entries whose InactiveFlag is
 * set.
 */
using Akavache;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Data;
using MelriTix.Core.Helpers;
using MelriTix.Core.Models;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Contacts.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace MelriTix.Modules.Contacts.Services
{
    public class ContactsService : BaseDataService, IContactsService, IDataService<Contact>
    {
        /// <summary>
        /// Created once in the constructor and shared by every remote call of this instance.
        /// </summary>
        private readonly ApiClient _apiClient;
        public ContactsService()
        {
            _apiClient = new ApiClient();
        }

        /// <summary>
        /// The observable can fire twice: first with the cached "contacts" list, if there is one,
        /// then with the result of GetContactsAsync.
        /// </summary>
        public IObservable<IEnumerable<Contact>> GetFullList()
        {
            return BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest("contacts",
                                            () => GetContactsAsync());                                         
        }

        #region groupping
        /// <summary>
        /// Groups keep the order in which each department first appears after sorting by
        /// ListingIndex. For example, A(Sales,2), B(IT,1) and C(Sales,0) sort to C, B, A, which
        /// gives Sales [C, A] and then IT [B].
        /// </summary>
        public IEnumerable<ItemPickerListGrouping<string, Contact>> GroupListAsync(List<Contact> items)
        {
            return from contact in items.OrderBy(contact => contact.ListingIndex)
                   group contact by contact.Department into contactGroup
                   select new ItemPickerListGrouping<string, Contact>(contactGroup.Key, contactGroup.OrderBy(e => e.ListingIndex));
        }

        /// <summary>
        /// Matches case-insensitively on a FullName substring, so an empty query returns every
        /// item; the query and each FullName must be non-null.
        /// </summary>
        public IEnumerable<Contact> QueryList(IEnumerable<Contact> list, string query)
        {
            query = query.ToLower();
            return list
                .Where(e => e.FullName.ToLower().Contains(query))
                .ToList();
        }
        #endregion

        #region API Call methods
        private async Task<IEnumerable<Contact>> GetContactsAsync()
        {
            // The cached list is read up front so it can serve as the fallback for both the
            // offline path and the error path.
            var contacts = await AkavacheHelperMethods<Contact, Guid>.GetObject("contacts");
            
            if (IsConnected)
            {
                return await ExecuteRemote(async () =>
                {
                    var apiRequest = new ApiParameters(BackendUrl.TrimEnd('/'), "api/ContactApi/GetAll");
                    apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                    var result = await _apiClient.GetResponse<List<Contact>>(apiRequest, AccessToken);
                    // Falls back to the cached contacts when result is null, HasError is true or
                    // Result is null, because `result?.HasError == false` is false for a null
                    // result. Neither branch writes to the cache.
                    return result?.HasError == false && result?.Result != null ? result.Result.Where(r => !r.InactiveFlag) : contacts.Where(r => !r.InactiveFlag);
                });
            }
            return contacts.Where(r => !r.InactiveFlag);
        }

        /// <summary>
        /// Makes no connectivity check and uses no cache fallback; Result is returned as is,
        /// without dropping inactive entries.
        /// </summary>
        public async Task<List<Contact>> SearchEmployeeAsync(string term)
        {
            return await ExecuteRemote(async () =>
            {
                var apiRequest = new ApiParameters(this.BackendUrl, "api/ContactApi/GetEmployeeList");
                apiRequest.AddParameter("term", term);
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                var result = await _apiClient.GetResponse<List<Contact>>(apiRequest, AccessToken);
                return result.Result;
            });
        }

        /// <summary>
        /// Takes the same online and offline route as GetFullList, but without the observable cache
        /// layer.
        /// </summary>
        public async Task<IEnumerable<Contact>> GetCurrentContactListAsync(int type = 1)
        {          
            return await GetContactsAsync();
        }

        public async Task<IEnumerable<UserModel>> GetConnections()
        {
            var connections = await AkavacheHelperMethods<UserModel, Int64>.GetObject("connections");

            if (IsConnected)
            {
                return await ExecuteRemote(async () =>
                {
                    // The URL is built from the current user's id taken from LorverelSettings.
                    var apiRequest = new ApiParameters(this.BackendUrl, $"api/v2/users/{LorverelSettings.GetUserInfo().UserId}/connections");
                    apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                    var result = await _apiClient.GetResponse<RemoteUsersModel>(apiRequest, AccessToken);

                    // An empty remote list is handled like an error: the cached connections are
                    // returned and the cache is left unchanged.
                    if (!result.HasError && result.Result.data.Count > 0)
                    {
                        // Saves the full list, inactive users included; the filter is applied only
                        // to the returned sequence.
                        await AkavacheHelperMethods<UserModel, Int64>.SaveListItems("connections", result.Result.data);

                        // Inactive users are dropped here too, as on the offline path below.
                        return result.Result.data.Where(r => !r.InactiveFlag);
                    }
                    else
                        return connections.Where(r => !r.InactiveFlag);
                });
            }
            
            return connections.Where(r => !r.InactiveFlag);
        }

        public async Task<IEnumerable<UserModel>> GetUsers()
        {
            var connections = await AkavacheHelperMethods<UserModel, Int64>.GetObject("attendees");

            if (IsConnected)
            {
                return await ExecuteRemote(async () =>
                {
                    var apiRequest = new ApiParameters(this.BackendUrl, "api/v2/users");
                    apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                    var result = await _apiClient.GetResponse<RemoteUsersModel>(apiRequest, AccessToken);                    

                    if (!result.HasError)
                    {
                        // Only users with a non-blank FullName are cached, yet the full remote
                        // list is returned, including inactive and blank-named users.
                        await AkavacheHelperMethods<UserModel, Int64>.SaveListItems("attendees", result.Result.data.Where(r => !String.IsNullOrWhiteSpace(r.FullName)).ToList());

                        return result.Result.data;
                    }
                    else
                        return connections.Where(r => !r.InactiveFlag);                    
                });                
            }

            return connections.Where(r => !r.InactiveFlag);
        }

        /// <summary>
        /// Posts an empty ColleagueConnectModel. On success the returned user is added to the
        /// "connections" cache and returned; when offline or on error, it returns null.
        /// </summary>
        public async Task<UserModel> ConnectToCollegue(Int64 userId)
        {
            if (IsConnected)
            {
                return await ExecuteRemote(async () =>
                {
                    var apiRequest = new ApiRequestBody<ColleagueConnectModel>(BackendUrl, $"api/v2/users/connect/{userId}", new ColleagueConnectModel());
                    apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
                    var result = await _apiClient.PostResponse<ColleagueConnectModel, ColleagueConnectModel>(apiRequest, AccessToken, HttpMethod.Post);                    

                    if (!result.HasError)
                    {
                        await AkavacheHelperMethods<UserModel, Int64>.SaveListItem("connections", result.Result.data);

                        return result.Result.data;
                    }
                    else
                        return null;
                });                
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Works like GetFullList over the "attendees" key, fetching through GetUsers.
        /// </summary>
        public IObservable<IEnumerable<UserModel>> GetAttendees()
        {
            return BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest("attendees",
                                            () => GetUsers());
        }


    }
}
