// Stands in for Prism.Forms' navigation parameters (Prism.Navigation): INavigationParameters,
// NavigationParameters, NavigationMode and GetNavigationMode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Prism.Navigation
{
    /// <summary>How a page was reached: a new navigation, or going back to it.</summary>
    public enum NavigationMode
    {
        New,
        Back
    }

    /// <summary>Key/value pairs handed to the pages of a navigation.</summary>
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>The value under the key, or null when there is none.</summary>
        object this[string key] { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        /// <summary>The value under the key converted to T; false when missing or not convertible.</summary>
        bool TryGetValue<T>(string key, out T value);

        /// <summary>The value under the key converted to T, or T's default when missing.</summary>
        T GetValue<T>(string key);
    }

    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public NavigationParameters()
        {
        }

        /// <summary>A copy of the given parameters (none when null).</summary>
        internal NavigationParameters(INavigationParameters parameters)
        {
            if (parameters != null)
                _entries.AddRange(parameters);
        }

        /// <summary>Set by the navigation service on the parameters it hands to pages.</summary>
        internal NavigationMode Mode { get; set; } = NavigationMode.New;

        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value)
        {
            _entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        public bool TryGetValue<T>(string key, out T value)
        {
            value = default(T);
            if (!ContainsKey(key))
                return false;
            return TryConvert(this[key], out value);
        }

        public T GetValue<T>(string key)
        {
            TryGetValue(key, out T value);
            return value;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static bool TryConvert<T>(object raw, out T value)
        {
            value = default(T);
            if (raw == null)
                return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
            if (raw is T typed)
            {
                value = typed;
                return true;
            }
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (target == typeof(string))
                    value = (T)(object)Convert.ToString(raw, CultureInfo.InvariantCulture);
                else if (target.IsEnum)
                    value = (T)(raw is string s ? Enum.Parse(target, s, true) : Enum.ToObject(target, raw));
                else if (raw is IConvertible)
                    value = (T)Convert.ChangeType(raw, target, CultureInfo.InvariantCulture);
                else
                    return false;
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }
    }

    public static class NavigationParametersExtensions
    {
        /// <summary>New for a forward navigation, Back when the page is revealed by going back.</summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            return (parameters as NavigationParameters)?.Mode ?? NavigationMode.New;
        }
    }
}
