using System;
using MelriTix.Core.Options;

namespace MelriTix.Modules.Weather.Options
{
    /// <summary>
    /// Weather settings the app configures: the forecast service, the city and the event window.
    /// </summary>
    public interface IWeatherModuleConfiguration
    {
        PageOptions WeatherForecastPage { get; set; }

        string Url { get; set; }

        string Apikey { get; set; }

        int CityCode { get; set; }

        string CityName { get; set; }

        int CachingDurationInMinutes { get; set; }

        string NoWeatherResultsPlaceholder { get; set; }

        string LoadingWeatherPlaceholder { get; set; }

        DateTime EventStartDate { get; set; }

        DateTime EventEndDate { get; set; }
    }
}
