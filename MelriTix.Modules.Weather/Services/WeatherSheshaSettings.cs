/*
 * Keeps the last weather update time in device preferences so it survives restarts; reads return
 * an empty string until first set.
 */
using Xamarin.Essentials;

namespace MelriTix.Modules.Weather.Services
{
    public class WeatherSheshaSettings
    {
        public static string LastUpdated
        {
            get => Preferences.Get(nameof(LastUpdated), string.Empty);
            set => Preferences.Set(nameof(LastUpdated), value);
        }
    }
}
