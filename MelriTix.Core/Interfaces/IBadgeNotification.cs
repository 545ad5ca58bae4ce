/*
 * Sets a numeric badge count, or removes the badge.
 */
namespace MelriTix.Core.Interfaces
{
    public interface IBadgeNotification
    {
        void SetBadge(int count);
        void RemoveBadge();
    }
}
