using System.Collections.Generic;
using System.Threading.Tasks;
using MelriTix.Modules.Weather.Models;

namespace MelriTix.Modules.Weather.Services
{
    /// <summary>
    /// Fetches the 5-day and 12-hour forecasts of a city from the weather service.
    /// </summary>
    public interface IWeatherService
    {
        Task<WeatherRootObject> Get5DayAccuWeatherInfo(string url, string apiKey, int cityCode);

        Task<List<HourlyForecastModel>> Get12hourAccuWeatherInfo(string url, string apiKey, int cityCode);
    }
}
