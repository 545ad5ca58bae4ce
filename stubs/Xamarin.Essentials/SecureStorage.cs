// Stand-in for Xamarin.Essentials' SecureStorage: secrets kept apart from the preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using StandIn;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Secrets kept in "securestorage.json" in the phone's data folder (PhoneStorage.DataFolder), a
    /// file of their own that stands in for the platform's key store, never in "preferences.json".
    /// A key never set reads as null; a null value is refused, as on a device.
    /// </summary>
    public static class SecureStorage
    {
        private static readonly object _lock = new object();

        private static string FileName => Path.Combine(PhoneStorage.DataFolder, "securestorage.json");

        private static Dictionary<string, string> Read(string file) => File.Exists(file)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();

        public static Task<string> GetAsync(string key)
        {
            lock (_lock) return Task.FromResult(Read(FileName).TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            lock (_lock)
            {
                var file = FileName;
                var values = Read(file);
                values[key] = value;
                File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
            return Task.CompletedTask;
        }
    }
}
