/*
 * Pairs the lower and upper readings of one forecast temperature.
 */
namespace MelriTix.Modules.Weather.Models
{
    public class Temperature
    {
        public Minimum Minimum { get; set; }
        public Maximum Maximum { get; set; }
    }
}
