namespace MelriTix.Core.Services
{
    /// <summary>
    /// Interface that handle push notifications support.
    /// </summary>
    public interface IPushNotifications
    {
        void Register();
        void Unregister();
    }
}
