// The backend stand-in, events part (006 EventsService): the agenda, RSVPs and check-in/out visits
// at the venue's tracking locations.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RenvaNo.Backend.Endpoints
{
    public static class EventsEndpoints
    {
        public sealed class Event
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string Venue { get; set; }
            /// <summary>Day of the conference: 0 is the day the backend started.</summary>
            public int Day { get; set; }
            public TimeSpan? StartTime { get; set; }
            public TimeSpan? EndTime { get; set; }
            public string Address { get; set; }
            public double? Latitude { get; set; }
            public double? Longitude { get; set; }
            public int? EventCategory { get; set; }
            public bool AllowRsvp { get; set; }
            public string PresenterName { get; set; }
            public string PresenterDescription { get; set; }
            public string EventImageId { get; set; }
            public bool InactiveFlag { get; set; }
        }

        public sealed class RsvpResponse
        {
            public string EventId { get; set; }
            public int AttendanceStatus { get; set; }
            public string AttendanceStatusText { get; set; }
        }

        public sealed class Rsvp
        {
            public long UserId { get; set; }
            public Guid EventId { get; set; }
            public int AttendanceStatus { get; set; }
        }

        public sealed class VisitLocation
        {
            public long Id { get; set; }
            public string Name { get; set; }
        }

        public sealed class VisitItem
        {
            public TimeSpan? StartTime { get; set; }
            public TimeSpan? EndTime { get; set; }
            public long VisitTrackingLocationId { get; set; }
        }

        public sealed class Visit
        {
            public Guid Id { get; set; }
            public long UserId { get; set; }
            public long VisitTrackingLocationId { get; set; }
            public DateTime CheckIn { get; set; }
            public DateTime? CheckOut { get; set; }
        }

        private static readonly Dictionary<int, string> StatusText = new Dictionary<int, string>
        {
            [1] = "Attending",
            [2] = "NotAttending",
            [3] = "AwaitingResponse"
        };

        private static object Out(Store store, Event e) => new
        {
            e.Id,
            e.Name,
            e.Description,
            e.Venue,
            EventDate = store.Started.Date.AddDays(e.Day),
            e.StartTime,
            e.EndTime,
            e.Address,
            e.Latitude,
            e.Longitude,
            e.EventCategory,
            e.AllowRsvp,
            e.PresenterName,
            e.PresenterDescription,
            e.EventImageId,
            e.InactiveFlag
        };

        private static object VisitOut(Visit v) => new
        {
            v.Id,
            v.VisitTrackingLocationId,
            StartTime = v.CheckIn.TimeOfDay,
            EndTime = v.CheckOut?.TimeOfDay,
            CheckedIn = v.CheckOut == null
        };

        public static void Map(WebApplication app, Store store)
        {
            var events = store.Section<List<Event>>("events") ?? new List<Event>();
            var rsvps = store.Section<List<Rsvp>>("rsvps") ?? new List<Rsvp>();
            var locations = store.Section<List<VisitLocation>>("visitLocations") ?? new List<VisitLocation>();
            var visits = new List<Visit>();
            var api = store.RequireToken(app.MapGroup(""));

            api.MapGet("/api/EventApi/GetAll", () => Store.Ok(events.Select(e => Out(store, e))));

            // The signed-in user's answer for an event (AwaitingResponse until they answer).
            api.MapGet("/api/eventApi/GetAttendeeResponse", (HttpContext context) =>
            {
                if (!Guid.TryParse(Store.Query(context, "eventId"), out var eventId) || events.All(e => e.Id != eventId))
                    return Store.Error(404, "No such event");
                var me = Store.Me(context);
                lock (store.Lock)
                {
                    var status = rsvps.FirstOrDefault(r => r.EventId == eventId && r.UserId == me.Id)?.AttendanceStatus ?? 3;
                    return Store.Ok(new RsvpResponse { EventId = eventId.ToString(), AttendanceStatus = status, AttendanceStatusText = StatusText[status] });
                }
            });

            // Records the signed-in user's answer (1 Attending, 2 NotAttending) for an event that
            // takes RSVPs.
            api.MapPost("/api/eventApi/PostRsvp", async (HttpContext context) =>
            {
                var answer = await Store.ReadBody<RsvpResponse>(context);
                if (answer == null || !Guid.TryParse(answer.EventId, out var eventId))
                    return Store.Error(400, "EventId is required");
                var e = events.FirstOrDefault(x => x.Id == eventId && !x.InactiveFlag);
                if (e == null)
                    return Store.Error(404, "No such event");
                if (!e.AllowRsvp)
                    return Store.Error(400, "This event does not take RSVPs");
                if (answer.AttendanceStatus != 1 && answer.AttendanceStatus != 2)
                    return Store.Error(400, "AttendanceStatus must be 1 (Attending) or 2 (NotAttending)");
                var me = Store.Me(context);
                lock (store.Lock)
                {
                    rsvps.RemoveAll(r => r.EventId == eventId && r.UserId == me.Id);
                    rsvps.Add(new Rsvp { UserId = me.Id, EventId = eventId, AttendanceStatus = answer.AttendanceStatus });
                }
                return Store.Ok(new RsvpResponse { EventId = eventId.ToString(), AttendanceStatus = answer.AttendanceStatus, AttendanceStatusText = StatusText[answer.AttendanceStatus] });
            });

            // A scan at a tracking location: checks the user in, or out when already checked in there.
            api.MapPost("/Api/VisitApi/PostVisit", async (HttpContext context) =>
            {
                var item = await Store.ReadBody<VisitItem>(context);
                if (item == null)
                    return Store.Error(400, "A visit is required");
                if (locations.All(l => l.Id != item.VisitTrackingLocationId))
                    return Store.Error(404, "No tracking location " + item.VisitTrackingLocationId);
                var me = Store.Me(context);
                lock (store.Lock)
                {
                    var open = visits.FirstOrDefault(v => v.UserId == me.Id && v.VisitTrackingLocationId == item.VisitTrackingLocationId && v.CheckOut == null);
                    if (open != null)
                    {
                        open.CheckOut = Store.Now;
                        return Store.Ok(VisitOut(open));
                    }
                    var visit = new Visit { Id = Guid.NewGuid(), UserId = me.Id, VisitTrackingLocationId = item.VisitTrackingLocationId, CheckIn = Store.Now };
                    visits.Add(visit);
                    return Store.Ok(VisitOut(visit));
                }
            });
        }
    }
}
