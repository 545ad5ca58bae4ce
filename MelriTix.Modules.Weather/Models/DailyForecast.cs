/*
 * Holds one day of a multi-day forecast as read from JSON, with sun, moon, temperature, day and
 * night parts. The using static lets these member types also resolve as nested types of
 * WeatherInfo.
 */
using System;
using System.Collections.Generic;
using static MelriTix.Modules.Weather.Models.WeatherInfo;

namespace MelriTix.Modules.Weather.Models
    {
        public class DailyForecast
        {
            /// <summary>
            /// The view model orders forecasts by this value and treats the earliest as today.
            /// </summary>
            public DateTime Date { get; set; }
            public int EpochDate { get; set; }
            public Sun Sun { get; set; }
            public Moon Moon { get; set; }
            public Temperature Temperature { get; set; }
            public RealFeelTemperature RealFeelTemperature { get; set; }
            public RealFeelTemperatureShade RealFeelTemperatureShade { get; set; }
            public double HoursOfSun { get; set; }
            public DegreeDaySummary DegreeDaySummary { get; set; }
            public List<AirAndPollen> AirAndPollen { get; set; }
            public Day Day { get; set; }
            public Night Night { get; set; }
            public List<string> Sources { get; set; }
            public string MobileLink { get; set; }
            public string Link { get; set; }
        }
    }
