// Stand-in for Xamarin.Essentials' Preferences: the app's key/value settings.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandIn;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Settings kept in "preferences.json" in the phone's data folder (PhoneStorage.DataFolder),
    /// read again whenever that folder changes. A date is kept as its binary form, so it comes back
    /// with its kind; setting a null string removes the key.
    /// </summary>
    public static class Preferences
    {
        private static readonly object _lock = new object();
        private static string _loadedFrom;
        private static Dictionary<string, JToken> _values;

        private static string FileName => Path.Combine(PhoneStorage.DataFolder, "preferences.json");

        private static Dictionary<string, JToken> Values
        {
            get
            {
                var file = FileName;
                if (_values == null || _loadedFrom != file)
                {
                    _values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(file), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
                        : new Dictionary<string, JToken>();
                    _loadedFrom = file;
                }
                return _values;
            }
        }

        public static bool ContainsKey(string key)
        {
            lock (_lock) return Values.ContainsKey(key);
        }

        private static T Get<T>(string key, T defaultValue, JTokenType type, Func<JToken, T> read)
        {
            lock (_lock) return Values.TryGetValue(key, out var token) && token.Type == type ? read(token) : defaultValue;
        }

        private static void SetToken(string key, JToken value)
        {
            lock (_lock)
            {
                if (value == null) Values.Remove(key);
                else Values[key] = value;
                File.WriteAllText(_loadedFrom, JsonConvert.SerializeObject(_values, Formatting.Indented));
            }
        }

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, JTokenType.String, t => (string)t);
        public static bool Get(string key, bool defaultValue) => Get(key, defaultValue, JTokenType.Boolean, t => (bool)t);
        public static int Get(string key, int defaultValue) => Get(key, defaultValue, JTokenType.Integer, t => (int)t);
        public static long Get(string key, long defaultValue) => Get(key, defaultValue, JTokenType.Integer, t => (long)t);
        public static DateTime Get(string key, DateTime defaultValue) => Get(key, defaultValue, JTokenType.Integer, t => DateTime.FromBinary((long)t));

        public static void Set(string key, string value) => SetToken(key, value == null ? null : new JValue(value));
        public static void Set(string key, bool value) => SetToken(key, new JValue(value));
        public static void Set(string key, int value) => SetToken(key, new JValue(value));
        public static void Set(string key, long value) => SetToken(key, new JValue(value));
        public static void Set(string key, DateTime value) => SetToken(key, new JValue(value.ToBinary()));
    }
}
