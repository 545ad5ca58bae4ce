/*
 * Wind gust speed, typed as Speed2 rather than the Speed used by Wind.
 */
namespace MelriTix.Modules.Weather.Models
{
    public class WindGust
    {
        public Speed2 Speed { get; set; }
    }
}
