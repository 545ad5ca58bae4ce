// Stand-in for Acr.UserDialogs' UserDialogs: the shared dialog service.
namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        /// <summary>The dialogs of the phone stand-in's screen.</summary>
        public static IUserDialogs Instance { get; } = new PhoneUserDialogs();
    }
}
