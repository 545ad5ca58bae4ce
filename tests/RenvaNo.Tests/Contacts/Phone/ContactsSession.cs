using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelriTix.Core.Models;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using PhoneStandIn;
using RenvaNo.Backend;
using Xamarin.Forms;

namespace RenvaNo.Tests.Contacts
{
    /// <summary>
    /// The backend stand-in on a free port and the phone stand-in running the app, signed in as a
    /// seeded user (token from the backend's /token, kept in the phone's preferences as login keeps it).
    /// </summary>
    public sealed class ContactsSession : IDisposable
    {
        private const string BackendHost = "test.conference.example";
        private readonly WebApplication _backend;
        private readonly string _folder;

        public Phone Phone { get; }

        public ContactsSession(long userId = 1, string userName = "anna.botha@testdomain.example", string password = "Anna#2024")
        {
            _backend = BackendServer.Start("http://127.0.0.1:0");
            var address = new Uri(_backend.Urls.First());
            var token = AppSession.Token(address, userName, password);

            _folder = Directory.CreateTempSubdirectory("renvano-contacts-").FullName;
            File.WriteAllText(Path.Combine(_folder, "preferences.json"), JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["Token"] = token,
                ["BackendUrl"] = $"http://{BackendHost}/",
                ["LocalUserInfo"] = JsonConvert.SerializeObject(new Employee { Id = userId, UserId = userId })
            }));
            Phone = Phone.Start(_folder, $"{BackendHost}=127.0.0.1:{address.Port}");
        }

        /// <summary>
        /// Runs a phone command and returns the screen; a list page is read again until its rows
        /// have come from the backend.
        /// </summary>
        public string Do(string command)
        {
            var screen = Phone.Do(command);
            for (var i = 0; i < 20 && command.StartsWith("go ") && (command.Contains("ListPage") || command.Contains("AttendeeConnectPage")) && !screen.Contains("row 1"); i++)
            {
                System.Threading.Thread.Sleep(500);
                screen = Phone.Do("screen");
            }
            return screen;
        }

        /// <summary>The first word group (the name) of each list row on the screen.</summary>
        public List<string> RowNames() =>
            Phone.View.Items.Where(i => i.Row > 0).Select(i => i.Text.Split(" · ")[0]).ToList();

        /// <summary>Presses the button with this text inside list row N (the phone's `row` taps the row itself).</summary>
        public string TapInRow(int row, string button)
        {
            var cell = (ViewCell)Phone.View.Items.Single(i => i.Row == row).Element;
            var target = cell.View.Descendants().OfType<Button>().Single(b => b.Text == button);
            Device.BeginInvokeOnMainThread(target.SendClicked);
            return Do("screen");
        }

        public void Dispose()
        {
            Phone.Quit();
            _backend.StopAsync().Wait();
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }
}
