// Stand-in for Microsoft.AppCenter.Analytics' Analytics: custom events.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        /// <summary>Records an event with its properties; nothing on the phone shows it, and the stand-in sends it nowhere.</summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
        }
    }
}
