/*
 * Fetches 5-day daily and 12-hour hourly forecasts for one city over HTTP and deserializes the
 * JSON with Json.NET. A non-success status yields null, and each successful response stamps the
 * stored last-updated time.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using MelriTix.Modules.Weather.Models;

namespace MelriTix.Modules.Weather.Services
{
    public class WeatherService : IWeatherService
    {
        public async Task<WeatherRootObject> Get5DayAccuWeatherInfo(string url, string apiKey, int cityCode)
        {
            HttpClient client = new HttpClient();
            HttpResponseMessage response;

            // The path is appended straight after url, so url must end with a slash; metric=true
            // asks for metric units.
            response = await client.GetAsync($"{url}daily/5day/{cityCode}?apikey={apiKey}&details=true&metric=true");

            if (response.IsSuccessStatusCode)
            {
                try
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // The time is stored before parsing, so a body that fails to parse still moves
                    // the last-updated time, such as 03:07 PM, while the method returns null.
                    WeatherSheshaSettings.LastUpdated = DateTime.Now.ToString("hh:mm tt");
                    return JsonConvert.DeserializeObject<WeatherRootObject>(content);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }


        public async Task<System.Collections.Generic.List<HourlyForecastModel>> Get12hourAccuWeatherInfo(string url, string apiKey, int cityCode)
        {
            HttpClient client = new HttpClient();
            HttpResponseMessage response;

            response = await client.GetAsync($"{url}hourly/12hour/{cityCode}?apikey={apiKey}&details=true&metric=true");

            if (response.IsSuccessStatusCode)
            {
                // Unlike the 5-day call, a parse error here is not caught and reaches the caller.
                string content = await response.Content.ReadAsStringAsync();
                WeatherSheshaSettings.LastUpdated = DateTime.Now.ToString("hh:mm tt");
                return JsonConvert.DeserializeObject<System.Collections.Generic.List<HourlyForecastModel>>(content);
            }
            return null;
        }
    }
}
