// Stand-in for Xamarin.Essentials' PhoneDialer, Browser, Map and FeatureNotSupportedException: what
// the app opens shows on the phone stand-in's screen.
using System;
using System.Globalization;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Essentials
{
    /// <summary>Thrown when the phone lacks a feature.</summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public static class PhoneDialer
    {
        /// <summary>Opens the dialer with the number; an empty number throws ArgumentNullException.</summary>
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            PhoneScreen.Show("dialer", number);
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            PhoneScreen.Show("browser", uri);
            return Task.CompletedTask;
        }
    }

    public static class Map
    {
        /// <summary>Opens the maps app at the coordinates.</summary>
        public static Task OpenAsync(double latitude, double longitude)
        {
            PhoneScreen.Show("map", string.Format(CultureInfo.InvariantCulture, "{0}, {1}", latitude, longitude));
            return Task.CompletedTask;
        }
    }
}
