/*
 * Fetches events, RSVP state and check-ins from the backend REST API, and offers in-memory
 * grouping, search and file URL helpers over the results. Every request is built from BackendUrl,
 * sends AccessToken and asks for gzip or deflate encoding. The full event list goes through the
 * local blob cache under the key "events", with GetEventsAsync as the fetch that refreshes it, so
 * callers can see the cached list before the server's. Attendance reads and RSVP saves catch
 * exceptions, report them to App Center Crashes and fall back to a default result instead of
 * throwing.
 */
using Akavache;
using Newtonsoft.Json;
using System;
using Microsoft.AppCenter.Crashes;
using MelriTix.Core.Repositories;
using MelriTix.Modules.Events.Models;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Data;
using MelriTix.Core.Options;
using MelriTix.Core.Services;
using MelriTix.Core.ViewModels;

namespace MelriTix.Modules.Events.Services
{
    public class EventsService : BaseDataService, IEventsService, IDataService<Event>
    {
        /// <summary>
        /// Shared client for the attendance, event list and check-in calls; SaveRsvp creates its
        /// own client instead.
        /// </summary>
        private readonly ApiClient _apiClient;

        public EventsService()
        {
            _apiClient = new ApiClient();
        }

        /// <summary>
        /// Returns the server's RSVP for the event, an empty RsvpResponse when the API reports an
        /// error, or null when the call throws. Callers must handle all three; ButtonManipulation
        /// in the details page treats null and empty text alike.
        /// </summary>
        public async Task<RsvpResponse> GetEventAttendanceStatus(Guid eventId)
        {
            try
            {
                var apiRequest = new ApiParameters(BackendUrl, "api/eventApi/GetAttendeeResponse");
                apiRequest.AddParameter("eventId", eventId);
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");

                var result = await _apiClient.GetResponse<RsvpResponse>(apiRequest, AccessToken);
                if(result.HasError)
                {
                    return new RsvpResponse();
                }
                return result.Result;
            }
            catch(Exception er)
            {
                Crashes.TrackError(er);
                return null;
            }
        }

        public IObservable<IEnumerable<Event>> GetFullList()
        {
            // Akavache may push the cached list first and then the freshly fetched one, and it
            // stores the fetched list under "events" for the next call.
            return BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest("events", async () => await GetEventsAsync());
        }

        /// <summary>
        /// Sorting by EventDate before grouping makes the groups appear in the order of each
        /// category's earliest event. Because OrderBy is stable and all items in a group share one
        /// category, the inner sort keeps them in date order. The query is deferred, so it runs
        /// each time the result is enumerated.
        /// </summary>
        public IEnumerable<ItemPickerListGrouping<string,Event>> GroupListAsync(List<Event> items)
        {
            // group items
            var groups = from i in items.OrderBy(e => e.EventDate)
                         group i by i.EventCategory into eventsGroup
                         select new ItemPickerListGrouping<string, Event>(eventsGroup.Key.ToString(), eventsGroup.OrderBy(e => e.EventCategory));

            return groups;
        }

        public string GetFileUrl(String fileId)
        {
            // Builds a direct download URL with the token in the query string; for example, fileId
            // "abc" gives BackendUrl + "/api/fileApi/get/abc?access_token=" + token, and a null
            // fileId concatenates as an empty string.
            return BackendUrl + "/api/fileApi/get/" + fileId + "?access_token=" + AccessToken;
        }

        /// <summary>
        /// Case-insensitive substring match on Description or Name; a null Description or Name
        /// does not match. A null query throws NullReferenceException.
        /// </summary>
        public IEnumerable<Event> QueryList(IEnumerable<Event> list, string query)
        {
            query = query.ToLower();
            return list.Where(e => e.Description?.ToLower().Contains(query) == true || e.Name?.ToLower().Contains(query) == true);
        }

        /// <summary>
        /// Posts the RSVP and reports success only when the response carries no error. The returned
        /// body is not read, and any exception is tracked and turned into false.
        /// </summary>
        public async Task<bool> SaveRsvp(RsvpResponse rsvpResponse)
        {
            try
            {
                var client = new ApiClient();
                var apiRequestBody = new ApiRequestBody<RsvpResponse>(BackendUrl, "api/eventApi/PostRsvp", rsvpResponse);
                apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");

                var result = await client.PostResponse<RsvpResponse, RsvpResponse>(apiRequestBody, AccessToken, HttpMethod.Post);
                if (result.HasError)
                {
                    return false;
                }
                return true;
            }
            catch(Exception er)
            {
                Crashes.TrackError(er);
                return false;
            }
        }

        /// <summary>
        /// Fetch function behind GetFullList's cache. The list is sorted by EventDate and then by
        /// StartTime, so the cache and every subscriber see it in date order.
        /// </summary>
        private async Task<IEnumerable<Event>> GetEventsAsync()
        {
            return await ExecuteRemote(async () =>
            {
                var apiRequest = new ApiParameters(BackendUrl.TrimEnd('/'), $"api/EventApi/GetAll");
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");

                var response = await _apiClient.GetResponse<List<Event>>(apiRequest, AccessToken, HttpMethod.Get);
                return response.Result.OrderBy(i => i.EventDate).ThenBy(i => i.StartTime).ToList();
            });
        }

        /// <summary>
        /// Posts a check-in or check-out visit and returns true only when the response has no
        /// error; the response body is typed as object and is not read.
        /// </summary>
        public async Task<bool> CheckInOrOut(VisitItem visit)
        {
            return await ExecuteRemote(async () => {
                var apiRequest = new ApiRequestBody<VisitItem>(BackendUrl.TrimEnd('/'), $"Api/VisitApi/PostVisit", visit);
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");

                var response = await _apiClient.PostResponse<VisitItem, object>(apiRequest, AccessToken, HttpMethod.Post);

                if (!response.HasError)
                {
                    return true;
                }

                return false;
            });
        }
    }
}
