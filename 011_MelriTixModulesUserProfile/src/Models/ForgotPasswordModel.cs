namespace MelriTix.Modules.UserProfile.Models
{
    /// <summary>
    /// Request body holding only the email.
    /// </summary>
    class ForgotPasswordModel
    {
        public string Email { get; set; }
    }
}
