// Stand-in for Microsoft.AppCenter's AppCenter: starting the services.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>Starts the given services (Analytics, Crashes, Push) for the app secret. The stand-in has no App Center to talk to.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}
