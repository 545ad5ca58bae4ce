using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelriTix.Core.Models;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using PhoneStandIn;
using RenvaNo.Backend;

namespace RenvaNo.Tests.Events
{
    /// <summary>
    /// The backend stand-in (its seed data.json) on a free port and the phone stand-in running the
    /// app, signed in as Ben (user 2, who has said he attends the opening keynote): the token from
    /// the backend's /token, kept in the phone's preferences as login keeps it.
    /// </summary>
    public sealed class EventsSession : IDisposable
    {
        private const string BackendHost = "test.conference.example";
        private readonly WebApplication _backend;
        private readonly string _folder;

        public Phone Phone { get; }

        public EventsSession()
        {
            _backend = BackendServer.Start("http://127.0.0.1:0");
            var address = new Uri(_backend.Urls.First());
            var token = AppSession.Token(address, "ben.mokoena@testdomain.example", "Ben#2024");

            _folder = Directory.CreateTempSubdirectory("renvano-events-phone-").FullName;
            File.WriteAllText(Path.Combine(_folder, "preferences.json"), JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["Token"] = token,
                ["BackendUrl"] = $"http://{BackendHost}/",
                ["LocalUserInfo"] = JsonConvert.SerializeObject(new Employee { Id = 2, UserId = 2 })
            }));
            Phone = Phone.Start(_folder, $"{BackendHost}=127.0.0.1:{address.Port}");
        }

        /// <summary>Runs a phone command and returns the screen.</summary>
        public string Do(string command) => Phone.Do(command);

        /// <summary>The words of each list row on the screen.</summary>
        public List<string> Rows() => Phone.View.Items.Where(i => i.Row > 0).Select(i => i.Text).ToList();

        public void Dispose()
        {
            Phone.Quit();
            _backend.StopAsync().Wait();
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }
}
