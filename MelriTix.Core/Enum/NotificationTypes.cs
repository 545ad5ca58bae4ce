/*
 * Notification categories with explicit numbers; zero, Unspecified, is also the default value.
 */
namespace MelriTix.Core.Enum
{
    public enum NotificationTypes
    {
        Unspecified = 0,
        BroadcastNotification = 1,
        PersonalMessage = 2,
        IncidentUpdate = 3,
        FacilityUpdate = 4,
        ContactUpdate = 5,
        ServiceRequest = 6
    }
}
