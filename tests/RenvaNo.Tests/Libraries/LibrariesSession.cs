using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using MelriTix.Core.Models;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PhoneStandIn;
using RenvaNo.Backend;
using Xamarin.Forms;

namespace RenvaNo.Tests.Libraries
{
    /// <summary>
    /// The backend stand-in on a free port and the phone stand-in running the app signed in (token
    /// from the backend's /token, kept in the phone's preferences as login keeps it).
    /// </summary>
    public sealed class LibrariesSession : IDisposable
    {
        public const string GalleryId = "f0000000-0000-4000-8000-000000000002";
        private const string BackendHost = "test.conference.example";
        private readonly WebApplication _backend;
        private readonly Uri _address;
        private readonly string _folder;

        public Phone Phone { get; }
        public string Token { get; }
        public string Folder => _folder;

        public LibrariesSession(long userId = 1, string user = "anna.botha@testdomain.example", string password = "Anna#2024", string first = "Anna", string last = "Botha")
        {
            _folder = Directory.CreateTempSubdirectory("renvano-libraries-").FullName;
            _backend = BackendServer.Start("http://127.0.0.1:0");
            _address = new Uri(_backend.Urls.First());
            Token = AppSession.Token(_address, user, password);
            File.WriteAllText(Path.Combine(_folder, "preferences.json"), JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                ["Token"] = Token,
                ["BackendUrl"] = $"http://{BackendHost}/",
                ["LocalUserInfo"] = JsonConvert.SerializeObject(new Employee { Id = userId, UserId = userId, Firstname = first, Lastname = last }),
                ["FirstName"] = first,
                ["LastName"] = last,
                ["Id"] = userId
            }));
            // Forms makes its animation ticker once per process, on the first phone's loop; a later
            // phone needs its own, or animations (the web page's progress bar) never end.
            typeof(Xamarin.Forms.Internals.Ticker).GetField("s_ticker", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Phone = Phone.Start(_folder, $"{BackendHost}=127.0.0.1:{_address.Port}");
        }

        /// <summary>Runs a phone command and returns the screen.</summary>
        public string Do(string command) => Phone.Do(command);

        /// <summary>
        /// Runs the command, then reads the screen again until it shows the text, for up to ten
        /// seconds: the app's cache and network work can end after the phone has settled. Returns
        /// every screen read, one after the other.
        /// </summary>
        public string DoUntil(string command, string text)
        {
            var screens = Do(command);
            for (var i = 0; i < 20 && !screens.Contains(text); i++)
            {
                Thread.Sleep(500);
                screens += Do("screen");
            }
            return screens;
        }

        /// <summary>The elements of this type on the page the user sees.</summary>
        public List<T> Find<T>() where T : Element =>
            Phone.CurrentPage.Descendants().OfType<T>().ToList();

        /// <summary>GETs a backend path as the signed-in user.</summary>
        public JToken Get(string path)
        {
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                return JToken.Parse(http.GetStringAsync(new Uri(_address, path)).Result);
            }
        }

        public void Dispose()
        {
            Phone.Quit();
            _backend.StopAsync().Wait();
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }
}
