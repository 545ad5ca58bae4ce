using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelriTix.Core.Controls;
using MelriTix.Core.Models;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PhoneStandIn;
using RenvaNo.Backend;

namespace RenvaNo.Tests.Home
{
    /// <summary>
    /// The backend stand-in on a free port and the phone stand-in running the app, either signed out
    /// or signed in as Anna Botha (token from the backend's /token, kept in the phone's preferences
    /// as login keeps it). The backend's app update can be given another version.
    /// </summary>
    public sealed class HomeSession : IDisposable
    {
        private const string BackendHost = "test.conference.example";
        private readonly WebApplication _backend;
        private readonly string _folder;

        public Phone Phone { get; }

        public HomeSession(bool signedIn, string backendVersion = null, int? notificationBadge = null)
        {
            _folder = Directory.CreateTempSubdirectory("renvano-home-").FullName;
            _backend = BackendServer.Start("http://127.0.0.1:0", backendVersion == null ? null : DataWithVersion(backendVersion));
            var address = new Uri(_backend.Urls.First());

            var preferences = new Dictionary<string, object>();
            if (signedIn)
            {
                preferences["Token"] = AppSession.Token(address, "anna.botha@testdomain.example", "Anna#2024");
                preferences["BackendUrl"] = $"http://{BackendHost}/";
                preferences["LocalUserInfo"] = JsonConvert.SerializeObject(new Employee
                {
                    Id = 1, UserId = 1, Firstname = "Anna", Lastname = "Botha", Email = "anna.botha@testdomain.example"
                });
                preferences["FirstName"] = "Anna";
                preferences["LastName"] = "Botha";
            }
            if (notificationBadge.HasValue)
                preferences["NotificationBadge"] = notificationBadge.Value;
            File.WriteAllText(Path.Combine(_folder, "preferences.json"), JsonConvert.SerializeObject(preferences));

            Phone = Phone.Start(_folder, $"{BackendHost}=127.0.0.1:{address.Port}");
        }

        /// <summary>The seed with every app update at this version, in the session's folder beside a copy of the seed's files.</summary>
        private string DataWithVersion(string version)
        {
            var seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            foreach (var update in seed["appUpdates"])
                update["VersionNo"] = version;
            var folder = Directory.CreateDirectory(Path.Combine(_folder, "backend")).FullName;
            Directory.CreateDirectory(Path.Combine(folder, "files"));
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "files")))
                File.Copy(file, Path.Combine(folder, "files", Path.GetFileName(file)));
            var dataFile = Path.Combine(folder, "data.json");
            File.WriteAllText(dataFile, seed.ToString());
            return dataFile;
        }

        /// <summary>Runs a phone command and returns the screen.</summary>
        public string Do(string command) => Phone.Do(command);

        /// <summary>The titles of the tappable tiles or menu items on the screen (those with an icon; the text after the unread count), on one line each.</summary>
        public List<string> Tiles() =>
            Phone.View.Items.Where(i => i.Tap != null && i.Element != null && i.Element.Descendants().OfType<FontIcon>().Any())
                .Select(i => string.Join(" ", i.Text.Split('·').Last().Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)))
                .ToList();

        public void Dispose()
        {
            Phone.Quit();
            _backend.StopAsync().Wait();
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }
}
