// Stand-in for Microsoft.AppCenter.Crashes' Crashes: handled-error reports.
using System;
using StandIn;

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        /// <summary>Reports a handled error: written to the phone's log.</summary>
        public static void TrackError(Exception exception)
        {
            PhoneScreen.Show("log", $"{exception?.GetType().Name}: {exception?.Message}");
        }
    }
}
