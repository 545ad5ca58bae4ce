/*
 * Carries the settings the weather module reads: service address and key, city, cache lifetime,
 * placeholder texts and an optional event date window.
 */
using System;
using MelriTix.Core.Options;

namespace MelriTix.Modules.Weather.Options
{
    public class WeatherModuleConfiguration : IWeatherModuleConfiguration
    {
        public PageOptions WeatherForecastPage { get; set; }

        public string Url { get; set; }

        public string Apikey { get; set; }

        public int CityCode { get; set; }

        public string CityName { get; set; }

        public int CachingDurationInMinutes { get; set; }

        public string NoWeatherResultsPlaceholder { get; set; }

        public string LoadingWeatherPlaceholder { get; set; }

        /// <summary>
        /// Left at DateTime.MinValue, each event date counts as unset when the view model decides
        /// whether to show weather.
        /// </summary>
        public DateTime EventStartDate { get; set; }

        public DateTime EventEndDate { get; set; }
    }
}
