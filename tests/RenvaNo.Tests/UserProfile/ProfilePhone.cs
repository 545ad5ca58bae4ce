using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using MelriTix.Modules.UserProfile.Options;
using Microsoft.AspNetCore.Builder;
using PhoneStandIn;
using Prism.Ioc;
using Prism.Unity;
using RenvaNo.Backend;
using Unity;
using Xamarin.Forms;

namespace RenvaNo.Tests.UserProfile
{
    /// <summary>
    /// The app on the phone stand-in against its own backend stand-in (from the seed a test names, or
    /// the usual one), with the login type a test names (the app itself sets UserNameOnly).
    /// </summary>
    public sealed class ProfilePhone : IDisposable
    {
        private readonly WebApplication _backend;
        private readonly StringBuilder _seen = new StringBuilder();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "renvano-profile-" + Guid.NewGuid().ToString("N"));

        public ProfilePhone(LoginType? loginType = null, OtpWith? otpWith = null, string dataFile = null)
        {
            _backend = BackendServer.Start("http://127.0.0.1:0", dataFile);
            BackendUrl = _backend.Urls.First().TrimEnd('/');
            var hosts = new[] { "test.conference.example", "backend-discovery.example" };
            Phone = Phone.StartWith(() => new AppWith(loginType, otpWith), _folder, string.Join(",", hosts.Select(host => host + "=" + new Uri(BackendUrl).Authority)));
        }

        public Phone Phone { get; }

        public string BackendUrl { get; }

        public Page Page => Phone.CurrentPage;

        /// <summary>Runs the commands; the screens after each, with what was shown meanwhile.</summary>
        public string Do(params string[] commands)
        {
            _seen.Clear();
            foreach (var command in commands)
                _seen.Append(Phone.Do(command));
            return _seen.ToString();
        }

        /// <summary>
        /// Waits up to ten seconds for the condition, for what the backend answers can come after the
        /// phone has settled; true once it holds.
        /// </summary>
        public bool Until(Func<bool> condition)
        {
            for (var i = 0; i < 50 && !condition(); i++)
                _seen.Append(Phone.Do("wait 200"));
            return condition();
        }

        /// <summary>Whether the screens since the last Do show the text (waiting for it as Until does).</summary>
        public bool Shows(string text) => Until(() => _seen.ToString().Contains(text));

        /// <summary>True once the home grid shows as the detail of the menu page (RootPageUrl).</summary>
        public bool OnHomeGrid() => Until(() => Page.GetType().Name == "GridHomePage" && Page.Parent?.Parent is MasterDetailPage);

        /// <summary>True once the page of the type named is shown.</summary>
        public bool On(string pageType) => Until(() => Page.GetType().Name == pageType);

        /// <summary>The one-time code the backend last sent to the address.</summary>
        public string SentCode(string email)
        {
            using (var client = new HttpClient())
            {
                var json = client.GetStringAsync($"{BackendUrl}/standin/otp?email={Uri.EscapeDataString(email)}").Result;
                return JsonDocument.Parse(json).RootElement.GetProperty("otp").GetString();
            }
        }

        /// <summary>Whether the backend issues a token for the user name and password.</summary>
        public bool SignsIn(string username, string password)
        {
            using (var client = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "password", ["username"] = username, ["password"] = password });
                return client.PostAsync(BackendUrl + "/token", form).Result.IsSuccessStatusCode;
            }
        }

        /// <summary>The employee the backend gives for the token (GET api/Employee/Details/0).</summary>
        public JsonElement Me(string token)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                return JsonDocument.Parse(client.GetStringAsync(BackendUrl + "/api/Employee/Details/0").Result).RootElement;
            }
        }

        public void Dispose()
        {
            Phone.Quit();
            _backend.StopAsync().Wait();
            Directory.Delete(_folder, true);
        }

        /// <summary>The app with the login type set on its user module configuration before the modules load.</summary>
        private class AppWith : App
        {
            private readonly LoginType? _loginType;
            private readonly OtpWith? _otpWith;

            public AppWith(LoginType? loginType, OtpWith? otpWith)
            {
                _loginType = loginType;
                _otpWith = otpWith;
            }

            protected override void RegisterTypes(IContainerRegistry containerRegistry)
            {
                base.RegisterTypes(containerRegistry);
                var configuration = containerRegistry.GetContainer().Resolve<IUserModuleConfiguration>();
                configuration.LoginType = _loginType ?? configuration.LoginType;
                configuration.OtpWith = _otpWith ?? configuration.OtpWith;
            }
        }
    }
}
