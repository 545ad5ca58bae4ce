using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MelriTix.Core.Options;
using MelriTix.Core.Settings;
using MelriTix.Modules.Events.Options;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using RenvaNo.Backend;
using StandIn;

namespace RenvaNo.Tests.Events
{
    /// <summary>
    /// The backend stand-in on a free port with a small seed of events, and the phone's settings
    /// (data folder, host map, token) pointing the events service at it, signed in as user 1.
    /// </summary>
    public sealed class EventsBackend : IDisposable
    {
        private const string BackendHost = "test.conference.example";
        private readonly WebApplication _backend;
        private readonly string _folder;

        public static readonly IEventModuleConfiguration Options = new EventModuleConfiguration
        {
            EventListEnabled = true,
            EventListOptions = new ListPageOptions { Title = "Agenda", DrillDownPage = "EventDetailsPage", PlaceHolderText = "No events found" },
            ImageUrlPlaceholder = "salesHomeBanner.png"
        };

        /// <param name="events">The seed's events (Day 0 is today); rsvps as (user, event id, status).</param>
        public EventsBackend(object[] events, object[] rsvps = null)
        {
            _folder = Directory.CreateTempSubdirectory("renvano-events-").FullName;
            var seed = Path.Combine(_folder, "data.json");
            File.WriteAllText(seed, JObject.FromObject(new
            {
                users = new[] { new { Id = 1, UserName = "ann@testdomain.example", Password = "Ann#1", Firstname = "Ann", Validated = true } },
                events,
                rsvps = rsvps ?? new object[0],
                visitLocations = new[] { new { Id = 101, Name = "Main Hall" } }
            }).ToString());
            _backend = BackendServer.Start("http://127.0.0.1:0", seed);
            var address = new Uri(_backend.Urls.First());

            PhoneStorage.DataFolder = Path.Combine(_folder, "phone");
            PhoneStorage.Hosts = new Dictionary<string, string> { [BackendHost] = "127.0.0.1:" + address.Port };
            PhoneScreen.IsOnline = true;
            LorverelSettings.Token = AppSession.Token(address, "ann@testdomain.example", "Ann#1");
            LorverelSettings.BackendUrl = $"http://{BackendHost}/";
        }

        /// <summary>An event of the seed.</summary>
        public static object Event(int n, int day, string start, int category, string presenter = "Presenter", bool inactive = false) => new
        {
            Id = Id(n),
            Name = "Event " + n,
            Description = "About " + n,
            Venue = "Room " + n,
            Day = day,
            StartTime = start,
            EndTime = "23:00:00",
            Latitude = -25.7461,
            Longitude = 28.2787,
            EventCategory = category,
            AllowRsvp = true,
            PresenterName = presenter,
            PresenterDescription = "Speaker",
            InactiveFlag = inactive
        };

        public static Guid Id(int n) => Guid.Parse($"e0000000-0000-4000-8000-{n:D12}");

        /// <summary>Waits (up to 10 s) until the condition holds, as the lists arrive asynchronously.</summary>
        public static void Until(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.UtcNow > end) throw new TimeoutException("condition not met");
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            _backend.StopAsync().Wait();
            PhoneStorage.Hosts = null;
            PhoneStorage.DataFolder = null;
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }
}
