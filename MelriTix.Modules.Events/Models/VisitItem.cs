/*
 * Start and end times of a visit at a tracked location.
 */
using System;

namespace MelriTix.Modules.Events.Models
{
    public class VisitItem
    {
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        public long VisitTrackingLocationId { get; set; }
    }
}
