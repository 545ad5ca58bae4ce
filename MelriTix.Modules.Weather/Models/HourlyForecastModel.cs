using System;

namespace MelriTix.Modules.Weather.Models
{
    /// <summary>
    /// One hour of the 12-hour forecast.
    /// </summary>
    public class HourlyForecastModel
    {
        public DateTime DateTime { get; set; }
        public long EpochDateTime { get; set; }
        public int WeatherIcon { get; set; }
        public string IconPhrase { get; set; }
        public bool HasPrecipitation { get; set; }
        public bool IsDaylight { get; set; }
        public Reading Temperature { get; set; }
        public Reading RealFeelTemperature { get; set; }
        public Wind Wind { get; set; }
        public WindGust WindGust { get; set; }
        public int RelativeHumidity { get; set; }
        public int PrecipitationProbability { get; set; }
        public int CloudCover { get; set; }
        public string MobileLink { get; set; }
        public string Link { get; set; }

        /// <summary>
        /// A single reading with its unit.
        /// </summary>
        public class Reading
        {
            public double Value { get; set; }
            public string Unit { get; set; }
            public int UnitType { get; set; }
        }
    }
}
