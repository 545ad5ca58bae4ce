using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelriTix.Core.Controls;
using MelriTix.Core.Models;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using PhoneStandIn;
using RenvaNo.Backend;

namespace RenvaNo.Tests.Inbox
{
    /// <summary>
    /// The backend stand-in (its seed data.json) on a free port and the phone stand-in running the
    /// app, signed in as Anna Botha: the token from the backend's /token, kept in the phone's
    /// preferences as login keeps it.
    /// </summary>
    public sealed class InboxSession : IDisposable
    {
        private const string BackendHost = "test.conference.example";
        private readonly WebApplication _backend;

        public string Folder { get; }
        public Phone Phone { get; }

        public InboxSession()
        {
            _backend = BackendServer.Start("http://127.0.0.1:0");
            var address = new Uri(_backend.Urls.First());
            var token = AppSession.Token(address, "anna.botha@testdomain.example", "Anna#2024");

            Folder = Directory.CreateTempSubdirectory("renvano-inbox-phone-").FullName;
            File.WriteAllText(Path.Combine(Folder, "preferences.json"), JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["Token"] = token,
                ["BackendUrl"] = $"http://{BackendHost}/",
                ["LocalUserInfo"] = JsonConvert.SerializeObject(new Employee { Id = 1, UserId = 1, Firstname = "Anna", Lastname = "Botha" }),
                ["FirstName"] = "Anna",
                ["LastName"] = "Botha"
            }));
            Phone = Phone.Start(Folder, $"{BackendHost}=127.0.0.1:{address.Port}");
        }

        /// <summary>Runs a phone command and returns the screen.</summary>
        public string Do(string command) => Phone.Do(command);

        /// <summary>Each list row: its icon (from its IconView, as the screen leaves icon glyphs out), then the words on the screen.</summary>
        public List<string> Rows() =>
            Phone.View.Items.Where(i => i.Row > 0)
                .Select(i => string.Join(" · ", i.Element.Descendants().OfType<IconView>().Select(v => v.Text).Append(i.Text))).ToList();

        /// <summary>The home tile's line: the unread count, then the title.</summary>
        public string Tile(string title) => Phone.View.Items.Single(i => i.Text.EndsWith(title)).Text;

        public void Dispose()
        {
            Phone.Quit();
            _backend.StopAsync().Wait();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
