/*
 * Lower temperature reading; nullable fields stay null when absent from JSON.
 */
namespace MelriTix.Modules.Weather.Models
{
    public class Minimum
    {
        public double? Value { get; set; }
        public string Unit { get; set; }
        public int? UnitType { get; set; }
    }
}
