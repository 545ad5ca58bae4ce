/*
 * Selects where one-time codes are sent: mobile number or email.
 */
namespace MelriTix.Modules.UserProfile.Options
{
    public enum OtpWith
    {
        MobileNumber,
        Email,
        Normal
    }
}
