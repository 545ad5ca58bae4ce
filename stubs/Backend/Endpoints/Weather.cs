// The backend stand-in, weather part (012 WeatherService): the weather service's 5-day and 12-hour
// forecasts for a city code, in its own JSON shape, built from the forecasts in the seed. The app's
// bare HttpClient reaches it through http_proxy (absolute-form requests for
// dataservice.accuweather.com).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace RenvaNo.Backend.Endpoints
{
    public static class WeatherEndpoints
    {
        public sealed class DaySeed
        {
            public double Min { get; set; }
            public double Max { get; set; }
            public int Icon { get; set; }
            public string Phrase { get; set; }
            public int NightIcon { get; set; }
            public string NightPhrase { get; set; }
            /// <summary>Chance of rain in percent.</summary>
            public int Rain { get; set; }
            /// <summary>Wind speed in km/h and the direction it blows from in degrees.</summary>
            public double Wind { get; set; }
            public int WindFrom { get; set; }
            public double SunHours { get; set; }
        }

        public sealed class HourSeed
        {
            public int Icon { get; set; }
            public string Phrase { get; set; }
            public double Temp { get; set; }
            public int Rain { get; set; }
            public double Wind { get; set; }
            public int Humidity { get; set; }
        }

        public sealed class Forecast
        {
            public string City { get; set; }
            public string Headline { get; set; }
            public int Severity { get; set; }
            public string Category { get; set; }
            public List<DaySeed> Days { get; set; } = new List<DaySeed>();
            /// <summary>The weather at each hour of the day, from 00:00.</summary>
            public List<HourSeed> Hours { get; set; } = new List<HourSeed>();
        }

        private static readonly string[] Compass = { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };

        public static void Map(WebApplication app, Store store)
        {
            var forecasts = store.Section<Dictionary<string, Forecast>>("forecasts") ?? new Dictionary<string, Forecast>();
            var keys = store.Section<List<string>>("weatherApiKeys") ?? new List<string>();

            // Checks the key and the city; the error answer, or null and the city's forecast.
            IResult Check(HttpContext context, string cityCode, out Forecast forecast)
            {
                forecast = null;
                if (!keys.Contains(Store.Query(context, "apikey") ?? ""))
                    return Results.Json(new { Code = "Unauthorized", Message = "Api Authorization failed", Reference = context.Request.Path.Value }, Store.Json, statusCode: 401);
                if (!forecasts.TryGetValue(cityCode, out forecast))
                    return Results.Json(new { Code = "400", Message = "Invalid location key: " + cityCode, Reference = context.Request.Path.Value }, Store.Json, statusCode: 400);
                return null;
            }

            bool Flag(HttpContext context, string name) =>
                string.Equals(Store.Query(context, name), "true", StringComparison.OrdinalIgnoreCase);

            // Temperatures in °C (metric=true) or °F; wind in km/h or mi/h.
            object Temp(double celsius, bool metric) => metric
                ? new { Value = Math.Round(celsius, 1), Unit = "C", UnitType = 17 }
                : new { Value = Math.Round(celsius * 9 / 5 + 32), Unit = "F", UnitType = 18 };
            object Speed(double kmh, bool metric) => metric
                ? new { Value = Math.Round(kmh, 1), Unit = "km/h", UnitType = 7 }
                : new { Value = Math.Round(kmh / 1.609344, 1), Unit = "mi/h", UnitType = 9 };
            object Wind(double kmh, int from, bool metric) => new
            {
                Speed = Speed(kmh, metric),
                Direction = new { Degrees = from, Localized = Compass[(int)Math.Round(from / 22.5) % 16], English = Compass[(int)Math.Round(from / 22.5) % 16] }
            };
            DateTimeOffset At(DateTime local) => new DateTimeOffset(local, TimeZoneInfo.Local.GetUtcOffset(local));
            string Link(string cityCode) => $"http://www.accuweather.com/en/za/{cityCode}/daily-weather-forecast/{cityCode}";

            app.MapGet("/forecasts/v1/daily/5day/{cityCode}", (HttpContext context, string cityCode) =>
            {
                var error = Check(context, cityCode, out var forecast);
                if (error != null) return error;
                var metric = Flag(context, "metric");
                var details = Flag(context, "details");
                var today = Store.Now.Date;
                var days = forecast.Days.Take(5).Select((d, i) =>
                {
                    var date = At(today.AddDays(i).AddHours(7));
                    object Half(int icon, string phrase, bool day) => details
                        ? (object)new
                        {
                            Icon = icon,
                            IconPhrase = phrase,
                            HasPrecipitation = d.Rain >= 50,
                            ShortPhrase = phrase,
                            LongPhrase = phrase,
                            PrecipitationProbability = d.Rain,
                            Wind = Wind(day ? d.Wind : d.Wind / 2, d.WindFrom, metric),
                            WindGust = new { Speed = Speed((day ? d.Wind : d.Wind / 2) * 1.6, metric) },
                            CloudCover = Math.Min(100, d.Rain + 10)
                        }
                        : new { Icon = icon, IconPhrase = phrase, HasPrecipitation = d.Rain >= 50 };
                    var temperature = new { Minimum = Temp(d.Min, metric), Maximum = Temp(d.Max, metric) };
                    return details
                        ? (object)new
                        {
                            Date = date,
                            EpochDate = date.ToUnixTimeSeconds(),
                            Sun = new
                            {
                                Rise = At(today.AddDays(i).AddHours(5.5)),
                                EpochRise = At(today.AddDays(i).AddHours(5.5)).ToUnixTimeSeconds(),
                                Set = At(today.AddDays(i).AddHours(18.75)),
                                EpochSet = At(today.AddDays(i).AddHours(18.75)).ToUnixTimeSeconds()
                            },
                            Temperature = temperature,
                            RealFeelTemperature = new { Minimum = Temp(d.Min - 1, metric), Maximum = Temp(d.Max + 1, metric) },
                            RealFeelTemperatureShade = new { Minimum = Temp(d.Min - 1, metric), Maximum = Temp(d.Max - 2, metric) },
                            HoursOfSun = d.SunHours,
                            Day = Half(d.Icon, d.Phrase, true),
                            Night = Half(d.NightIcon, d.NightPhrase, false),
                            Sources = new[] { "AccuWeather" },
                            MobileLink = Link(cityCode),
                            Link = Link(cityCode)
                        }
                        : new
                        {
                            Date = date,
                            EpochDate = date.ToUnixTimeSeconds(),
                            Temperature = temperature,
                            Day = Half(d.Icon, d.Phrase, true),
                            Night = Half(d.NightIcon, d.NightPhrase, false),
                            Sources = new[] { "AccuWeather" },
                            MobileLink = Link(cityCode),
                            Link = Link(cityCode)
                        };
                }).ToList();
                var effective = At(today.AddHours(7));
                return Store.Ok(new
                {
                    Headline = new
                    {
                        EffectiveDate = effective,
                        EffectiveEpochDate = effective.ToUnixTimeSeconds(),
                        forecast.Severity,
                        Text = forecast.Headline,
                        forecast.Category,
                        EndDate = At(today.AddDays(1).AddHours(19)),
                        EndEpochDate = At(today.AddDays(1).AddHours(19)).ToUnixTimeSeconds(),
                        MobileLink = Link(cityCode),
                        Link = Link(cityCode)
                    },
                    DailyForecasts = days
                });
            });

            app.MapGet("/forecasts/v1/hourly/12hour/{cityCode}", (HttpContext context, string cityCode) =>
            {
                var error = Check(context, cityCode, out var forecast);
                if (error != null) return error;
                var metric = Flag(context, "metric");
                var details = Flag(context, "details");
                var now = Store.Now;
                var first = now.Date.AddHours(now.Hour + 1);
                return Store.Ok(Enumerable.Range(0, forecast.Hours.Count == 0 ? 0 : 12).Select(i =>
                {
                    var time = At(first.AddHours(i));
                    var h = forecast.Hours[time.Hour % forecast.Hours.Count];
                    var daylight = time.Hour >= 6 && time.Hour < 19;
                    return details
                        ? (object)new
                        {
                            DateTime = time,
                            EpochDateTime = time.ToUnixTimeSeconds(),
                            WeatherIcon = h.Icon,
                            IconPhrase = h.Phrase,
                            HasPrecipitation = h.Rain >= 50,
                            IsDaylight = daylight,
                            Temperature = Temp(h.Temp, metric),
                            RealFeelTemperature = Temp(h.Temp + 1, metric),
                            Wind = Wind(h.Wind, 135, metric),
                            WindGust = new { Speed = Speed(h.Wind * 1.6, metric) },
                            RelativeHumidity = h.Humidity,
                            PrecipitationProbability = h.Rain,
                            CloudCover = Math.Min(100, h.Rain + 10),
                            MobileLink = Link(cityCode),
                            Link = Link(cityCode)
                        }
                        : new
                        {
                            DateTime = time,
                            EpochDateTime = time.ToUnixTimeSeconds(),
                            WeatherIcon = h.Icon,
                            IconPhrase = h.Phrase,
                            HasPrecipitation = h.Rain >= 50,
                            IsDaylight = daylight,
                            Temperature = Temp(h.Temp, metric),
                            PrecipitationProbability = h.Rain,
                            MobileLink = Link(cityCode),
                            Link = Link(cityCode)
                        };
                }).ToList());
            });
        }
    }
}
