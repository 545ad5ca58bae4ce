using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using MelriTix.Modules.Weather.Converters;
using MelriTix.Modules.Weather.ViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RenvaNo.Tests.Weather
{
    /// <summary>
    /// The forecast page on the phone stand-in; the weather service's bare HttpClient reaches the
    /// backend stand-in through its proxy, as http_proxy makes it on the command line.
    /// </summary>
    [Collection("Preferences")]
    public class WeatherTests
    {
        private static string Open(AppSession app, Uri weatherService = null)
        {
            var proxy = HttpClient.DefaultProxy;
            HttpClient.DefaultProxy = new WebProxy(weatherService ?? app.Backend);
            try { return app.Do("go WeatherForecastPage"); }
            finally { HttpClient.DefaultProxy = proxy; }
        }

        private static WeatherForecastPageViewModel Page(AppSession app) =>
            (WeatherForecastPageViewModel)app.Phone.CurrentPage.BindingContext;

        [Fact]
        public void The_forecast_shows_the_city_today_the_next_days_and_the_hours()
        {
            using (var app = new AppSession("anna.botha@testdomain.example", "Anna#2024"))
            {
                var screen = Open(app);
                var page = Page(app);

                Assert.Contains("Pretoria", screen);
                Assert.Contains($"Min {page.Today.Temperature.Minimum.Value}°", screen);
                Assert.Contains(page.Today.Day.IconPhrase, screen);
                Assert.DoesNotContain(page.Today, page.DailyForecasts);
                Assert.All(page.DailyForecasts, day => Assert.True(day.Date > page.Today.Date));
                Assert.Equal(12, page.TwelveHourForecast.Count);
                Assert.DoesNotContain("Last updated Unknown", screen);
                Assert.DoesNotContain("We don't have any weather information yet.", screen);
            }
        }

        [Fact]
        public void Pull_to_refresh_fetches_the_forecasts_again()
        {
            using (var app = new AppSession("anna.botha@testdomain.example", "Anna#2024"))
            {
                Open(app);
                var page = Page(app);
                var first = page.WeatherRoot;
                var proxy = HttpClient.DefaultProxy;
                HttpClient.DefaultProxy = new WebProxy(app.Backend);
                try { app.Do("pull"); }
                finally { HttpClient.DefaultProxy = proxy; }

                Assert.NotSame(first, page.WeatherRoot);
                Assert.False(page.IsRefreshing);
            }
        }

        [Fact]
        public void Offline_shows_its_alert_and_a_failed_fetch_the_no_results_placeholder()
        {
            using (var app = new AppSession("anna.botha@testdomain.example", "Anna#2024"))
            {
                app.Do("offline");
                Assert.Contains("No Internet connection", Open(app));
            }

            var dataFile = AppSession.Seed(seed => seed["weatherApiKeys"] = new JArray());
            using (var app = new AppSession("anna.botha@testdomain.example", "Anna#2024", dataFile: dataFile))
            {
                Assert.Contains("Sorry we couldn't load the weather report at this time", Open(app));
            }
        }

        [Fact]
        public void A_fetch_for_an_unknown_city_or_from_an_unreachable_service_shows_the_no_results_placeholder_and_closes_the_loading_dialog()
        {
            var dataFile = AppSession.Seed(seed => seed["forecasts"] = new JObject());
            using (var app = new AppSession("anna.botha@testdomain.example", "Anna#2024", dataFile: dataFile))
            {
                var screen = Open(app);
                Assert.Contains("Sorry we couldn't load the weather report at this time", screen);
                Assert.Contains(">> loading: done", screen);
            }

            // A port that nothing listens on: each fetch fails to connect.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var unreachable = new Uri($"http://127.0.0.1:{((IPEndPoint)closed.LocalEndpoint).Port}");
            closed.Stop();
            using (var app = new AppSession("anna.botha@testdomain.example", "Anna#2024"))
            {
                var screen = Open(app, unreachable);
                Assert.Contains("Sorry we couldn't load the weather report at this time", screen);
                Assert.Contains(">> loading: done", screen);
                Assert.Empty(app.Phone.Errors);
            }
        }

        [Theory]
        [InlineData(1, "weatherIcon1.png")]
        [InlineData(4, "weatherIcon2.png")]
        [InlineData(30, "weatherIcon33.png")]
        [InlineData(null, "weatherIcon33.png")]
        public void The_icon_converter_maps_condition_ids_to_their_icon(int? id, string icon)
        {
            Assert.Equal(icon, new WeatherIconConverter().Convert(id, typeof(string), null, null));
        }
    }
}
