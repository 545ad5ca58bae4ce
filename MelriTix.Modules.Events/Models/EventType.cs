/*
 * Numbered event categories starting at 1; no member has value 0.
 */
namespace MelriTix.Modules.Events.Models
{
    public enum EventType
    {
        Conferences = 1,
        TeamBuilding = 2
    }
}
