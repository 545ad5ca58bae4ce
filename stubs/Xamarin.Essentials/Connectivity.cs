// Stand-in for Xamarin.Essentials' Connectivity and NetworkAccess: whether the phone is online.
using StandIn;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>Internet while the phone stand-in is online, else None.</summary>
        public static NetworkAccess NetworkAccess => PhoneScreen.IsOnline ? NetworkAccess.Internet : NetworkAccess.None;
    }
}
