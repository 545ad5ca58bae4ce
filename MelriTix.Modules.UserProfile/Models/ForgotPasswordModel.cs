/*
 * Request body carrying only the email that ForgotPassword posts.
 */
namespace MelriTix.Modules.UserProfile.Models
{
    public class ForgotPasswordModel
    {
        public string Email { get; set; }
    }
}
