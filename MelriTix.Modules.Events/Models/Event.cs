using System;

namespace MelriTix.Modules.Events.Models
{
    using MelriTix.Core.Models;

    /// <summary>
    /// Describes a Event, including Event specific properties,
    /// extends BaseModel
    /// </summary>
    public class Event : BaseModel<Guid>
    {
        /// <summary>
        /// Event image Id
        /// </summary>
        public string EventImageId { get; set; }

        /// <summary>
        /// Event Name  
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Event Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Location the event is being hosted at
        /// </summary>
        public string Venue { get; set; }

        /// <summary>
        /// Date the event is scheduled for
        /// </summary>
        public DateTime? EventDate { get; set; }


        /// <summary>
        /// Time the event starts
        /// </summary>
        public TimeSpan? StartTime { get; set; }

        /// <summary>
        /// Time the event finishes
        /// </summary>
        public TimeSpan? EndTime { get; set; }

        /// <summary>
        /// The address of the event ie. street address
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Latitude of the event address
        /// </summary>
        public double? Latitude { get; set; }

        /// <summary>
        /// Longitude of the event address
        /// </summary>
        public double? Longitude { get; set; }

        /// <summary>
        /// Category of the event
        /// </summary>
        public int? EventCategory { get; set; }


        /// <summary>
        /// Does this event support the RSVP function
        /// </summary>
        public bool AllowRsvp { get; set; }

        /// <summary>
        /// Duration of the event
        /// </summary>
        public string Duration
        {
            get
            {
                // With either time missing there is no duration to show. An end before the start
                // gives a negative span.
                if (this.EndTime == null || this.StartTime == null) return null;
                var span = ((TimeSpan)this.EndTime).Subtract((TimeSpan)this.StartTime);

                // Only the Hours and Minutes components are used, so days and seconds are dropped.
                // Example: 09:00 to 10:30 gives "1 hours 30 mins"; 09:00 to 09:45 gives "45 min".
                if (span.Hours > 0)
                {
                    if (span.Minutes > 0)
                    {
                        return string.Format("{0} hours {1} mins", span.Hours, span.Minutes);
                    }
                    else
                    {
                        return string.Format("{0} hours", span.Hours);
                    }
                }
                else
                {
                    return string.Format("{0} min", span.Minutes);
                }
            }
        }


        /// <summary>
        /// Name of the Person Presenting the event
        /// </summary>
        public string PresenterName { get; set; }

        /// <summary>
        /// The bio of the presenter
        /// </summary>
        public string PresenterDescription { get; set; }
    }
}
