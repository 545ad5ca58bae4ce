using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using MelriTix.Core.Models;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PhoneStandIn;
using RenvaNo.Backend;

namespace RenvaNo.Tests.Facilities
{
    /// <summary>
    /// The backend stand-in (its seed data.json) on a free port and the phone stand-in running the
    /// app, signed in as Anna (user 1) standing at the venue clinic's door: the token from the
    /// backend's /token and her last known location, kept in the phone's preferences.
    /// </summary>
    public sealed class FacilitiesSession : IDisposable
    {
        private const string BackendHost = "test.conference.example";
        private readonly WebApplication _backend;
        private readonly Uri _address;
        private readonly string _token;
        private readonly string _folder;

        public Phone Phone { get; }

        public FacilitiesSession(string dataFile = null)
        {
            _backend = BackendServer.Start("http://127.0.0.1:0", dataFile);
            _address = new Uri(_backend.Urls.First());
            _token = AppSession.Token(_address, "anna.botha@testdomain.example", "Anna#2024");

            _folder = Directory.CreateTempSubdirectory("renvano-facilities-phone-").FullName;
            File.WriteAllText(Path.Combine(_folder, "preferences.json"), JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                ["Token"] = _token,
                ["BackendUrl"] = $"http://{BackendHost}/",
                ["LocalUserInfo"] = JsonConvert.SerializeObject(new Employee { Id = 1, UserId = 1, Firstname = "Anna", Lastname = "Botha" }),
                ["Id"] = 1L,
                ["UserLastKnowLocation"] = "{\"Latitude\":-25.7458,\"Longitude\":28.2795}"
            }));
            Phone = Phone.Start(_folder, $"{BackendHost}=127.0.0.1:{_address.Port}");
        }

        /// <summary>Runs a phone command and returns the screen.</summary>
        public string Do(string command)
        {
            var screen = Phone.Do(command);
            // The list page's rows and its toolbar (added once the facility types are loaded) come apart.
            for (var i = 0; i < 20 && command.StartsWith("go ") && command.Contains("ListPage") && (!screen.Contains("row 1") || command.Contains("FacilitiesListPage") && !screen.Contains("toolbar: fa_map.png")); i++)
            {
                System.Threading.Thread.Sleep(500);
                screen = Phone.Do("screen");
            }
            return screen;
        }

        /// <summary>The words of each list row on the screen.</summary>
        public List<string> Rows() => Phone.View.Items.Where(i => i.Row > 0).Select(i => i.Text).ToList();

        /// <summary>The comments the backend holds for the given owner, as it gives them.</summary>
        public List<JObject> StoredComments(string ownerId)
        {
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _token);
                var all = JArray.Parse(http.GetStringAsync(new Uri(_address, "/api/CommentApi/GetAll")).Result);
                return all.OfType<JObject>().Where(c => (string)c["OwnerId"] == ownerId).ToList();
            }
        }

        /// <summary>Takes the backend down, as a server that stops answering.</summary>
        public void StopBackend() => _backend.StopAsync().Wait();

        public void Dispose()
        {
            Phone.Quit();
            _backend.StopAsync().Wait();
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }
}
