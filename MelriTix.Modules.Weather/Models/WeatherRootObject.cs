using System;
using System.Collections.Generic;

namespace MelriTix.Modules.Weather.Models
{
    /// <summary>
    /// The 5-day forecast response: a headline and one entry a day.
    /// </summary>
    public class WeatherRootObject
    {
        public Headline Headline { get; set; }
        public List<DailyForecast> DailyForecasts { get; set; }
    }

    /// <summary>
    /// The forecast's headline text and the period it covers.
    /// </summary>
    public class Headline
    {
        public DateTime EffectiveDate { get; set; }
        public int Severity { get; set; }
        public string Text { get; set; }
        public string Category { get; set; }
        public DateTime? EndDate { get; set; }
        public string MobileLink { get; set; }
        public string Link { get; set; }
    }

    /// <summary>
    /// A speed reading with its unit.
    /// </summary>
    public class Speed
    {
        public double Value { get; set; }
        public string Unit { get; set; }
        public int UnitType { get; set; }
    }

    /// <summary>
    /// A gust speed reading with its unit.
    /// </summary>
    public class Speed2
    {
        public double Value { get; set; }
        public string Unit { get; set; }
        public int UnitType { get; set; }
    }

    /// <summary>
    /// A wind direction in degrees and by name.
    /// </summary>
    public class Direction
    {
        public double Degrees { get; set; }
        public string Localized { get; set; }
        public string English { get; set; }
    }
}
