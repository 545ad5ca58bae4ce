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

namespace RenvaNo.Tests
{
    /// <summary>
    /// The backend stand-in on a free port and the phone stand-in running the app, as the README
    /// starts them: signed out, or signed in as a seeded user (token from the backend's /token, kept
    /// in the phone's preferences as login keeps it), with any other stored preferences.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public const string BackendHost = "test.conference.example";
        private readonly WebApplication _backend;
        private readonly string _folder;

        public Phone Phone { get; }

        public Uri Backend { get; }

        public AppSession(string userName = null, string password = null, long userId = 1, IDictionary<string, object> preferences = null, string dataFile = null, string mobileNumber = null)
        {
            _folder = Directory.CreateTempSubdirectory("renvano-app-").FullName;
            _backend = BackendServer.Start("http://127.0.0.1:0", dataFile);
            Backend = new Uri(_backend.Urls.First());

            var stored = new Dictionary<string, object>(preferences ?? new Dictionary<string, object>());
            if (userName != null)
            {
                stored["Token"] = Token(Backend, userName, password);
                stored["BackendUrl"] = $"http://{BackendHost}/";
                stored["LocalUserInfo"] = JsonConvert.SerializeObject(new Employee { Id = userId, UserId = userId, Email = userName, MobileNumber = mobileNumber });
            }
            File.WriteAllText(Path.Combine(_folder, "preferences.json"), JsonConvert.SerializeObject(stored));
            var hosts = new[] { BackendHost, "users-api.example", "chat-messages.example", "backend-discovery.example", "backend.example" };
            Phone = Phone.Start(_folder, string.Join(",", hosts.Select(host => $"{host}=127.0.0.1:{Backend.Port}")));
        }

        /// <summary>A bearer token for the user, as the backend's /token issues it.</summary>
        public static string Token(Uri backend, string userName, string password)
        {
            using (var http = new HttpClient())
            {
                var answer = http.PostAsync(new Uri(backend, "/token"), new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "password",
                    ["username"] = userName,
                    ["password"] = password
                })).Result;
                return (string)JObject.Parse(answer.Content.ReadAsStringAsync().Result)["access_token"];
            }
        }

        /// <summary>A copy of the backend's seed, changed, in a new folder beside a copy of the seed's files.</summary>
        public static string Seed(Action<JObject> change)
        {
            var seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            change(seed);
            var folder = Directory.CreateTempSubdirectory("renvano-seed-").FullName;
            Directory.CreateDirectory(Path.Combine(folder, "files"));
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "files")))
                File.Copy(file, Path.Combine(folder, "files", Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(folder, "data.json"), seed.ToString());
            return Path.Combine(folder, "data.json");
        }

        /// <summary>Runs a phone command and returns the screen.</summary>
        public string Do(string command) => Phone.Do(command);

        public void Dispose()
        {
            Phone.Quit();
            _backend.StopAsync().Wait();
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }
}
