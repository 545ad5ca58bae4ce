/*
 * Selects the login mode; Otp pairs a phone number with one-time codes.
 */
namespace MelriTix.Modules.UserProfile.Options
{
    public enum LoginType
    {
        Simple,
        UsernamePassword,
        Otp,
        UserNameOnly
        
    }
}
