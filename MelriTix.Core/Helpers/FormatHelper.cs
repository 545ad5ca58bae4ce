/*
 * Turns a past DateTime into a short English phrase such as "3 days ago", picking the largest unit
 * that fits.
 */
using System;

namespace MelriTix.Core.Helpers
{
    public static class FormatHelper
    {
        public static string TimeAgo(DateTime dt)
        {
            // Raw ticks are compared with local time, so dt's Kind is ignored, and a future dt
            // falls through to "just now".
            var ts = new TimeSpan(DateTime.Now.Ticks - dt.Ticks);
            if (ts.Days > 365)
            {
                int years = ts.Days / 365;
                // Partial years round up: 400 days gives 1 year with 35 left over, so "2 years
                // ago".
                if (ts.Days % 365 != 0)
                {
                    years += 1;
                }
                return String.Format("{0} {1} ago", years, years == 1 ? "year" : "years");
            }
            else if (ts.Days > 30)
            {
                // Exactly 365 days lands here: 365 / 30 = 12 with 5 left over, so "13 months ago".
                int months = ts.Days / 30;
                if (ts.Days % 30 != 0)
                {
                    months += 1;
                }
                return String.Format("{0} {1} ago", months, months == 1 ? "month" : "months");
            }
            else if (ts.Days > 0)
            {
                return String.Format("{0} {1} ago", ts.Days, ts.Days == 1 ? "day" : "days");
            }
            else if (ts.Hours > 0)
            {
                return String.Format("{0} {1} ago", ts.Hours, ts.Hours == 1 ? "hour" : "hours");
            }
            else if (ts.Minutes > 0)
            {
                return String.Format("{0} {1} ago", ts.Minutes, ts.Minutes == 1 ? "minute" : "minutes");
            }
            else if (ts.Seconds > 5)
            {
                return String.Format("{0} seconds ago", ts.Seconds);
            }
            else if (ts.Seconds <= 5)
            {
                return "just now";
            }

            return string.Empty;
        }
    }
}
