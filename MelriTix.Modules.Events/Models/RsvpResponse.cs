namespace MelriTix.Modules.Events.Models
{
    /// <summary>
    /// Numeric values match the AttendanceStatus integer on RsvpResponse.
    /// </summary>
    public enum AttendanceStatus
    {
        Attending = 1,
        NotAttending = 2,
        AwaitingResponse = 3
    }

    /// <summary>
    /// Respose object from server
    /// </summary>
    public class RsvpResponse
    {
        /// <summary>
        /// Id of the Event
        /// </summary>
        public string EventId { get; set; }
        /// <summary>
        /// Attendance status of the user
        /// </summary>
        public int AttendanceStatus { get; set; }
        /// <summary>
        /// Text version of their status
        /// </summary>
        public string AttendanceStatusText { get; set; }
    }
}
