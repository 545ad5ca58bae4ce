// Stand-in for Plugin.Connectivity's CrossConnectivity and IConnectivity: whether the phone is connected.
using Plugin.Connectivity.Abstractions;
using StandIn;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private class PhoneConnectivity : IConnectivity
        {
            public bool IsConnected => PhoneScreen.IsOnline;
        }

        /// <summary>The phone stand-in's connection: connected while it is online.</summary>
        public static IConnectivity Current { get; } = new PhoneConnectivity();
    }
}
