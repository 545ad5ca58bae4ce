using System;

namespace MelriTix.Modules.Weather.Models
{
    /// <summary>
    /// The parts of a day's forecast, nested so their names don't clash with the hourly ones.
    /// </summary>
    public class WeatherInfo
    {
        public class Sun
        {
            public DateTime? Rise { get; set; }
            public long EpochRise { get; set; }
            public DateTime? Set { get; set; }
            public long EpochSet { get; set; }
        }

        public class Moon
        {
            public DateTime? Rise { get; set; }
            public long EpochRise { get; set; }
            public DateTime? Set { get; set; }
            public long EpochSet { get; set; }
            public string Phase { get; set; }
            public int Age { get; set; }
        }

        public class RealFeelTemperature
        {
            public Minimum Minimum { get; set; }
            public Maximum Maximum { get; set; }
        }

        public class RealFeelTemperatureShade
        {
            public Minimum Minimum { get; set; }
            public Maximum Maximum { get; set; }
        }

        public class DegreeDaySummary
        {
            public Minimum Heating { get; set; }
            public Minimum Cooling { get; set; }
        }

        public class AirAndPollen
        {
            public string Name { get; set; }
            public int Value { get; set; }
            public string Category { get; set; }
            public int CategoryValue { get; set; }
            public string Type { get; set; }
        }

        public class Day
        {
            public int Icon { get; set; }
            public string IconPhrase { get; set; }
            public bool HasPrecipitation { get; set; }
            public string ShortPhrase { get; set; }
            public string LongPhrase { get; set; }
            public int PrecipitationProbability { get; set; }
            public Wind Wind { get; set; }
            public WindGust WindGust { get; set; }
            public int CloudCover { get; set; }
        }

        public class Night : Day
        {
        }
    }
}
