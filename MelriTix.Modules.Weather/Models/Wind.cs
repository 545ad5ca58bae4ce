/*
 * Groups a wind speed with its direction for one forecast period.
 */
namespace MelriTix.Modules.Weather.Models
{
    public class Wind
    {
        public Speed Speed { get; set; }
        public Direction Direction { get; set; }
    }
}
