/*
 * Sign-up data that RegisterUser posts as the request body.
 */
namespace MelriTix.Modules.UserProfile.Models
{
    public class RegisterModel
    {
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CellPhone { get; set; }
        public string CompanyName { get; set; }
        public string Position { get; set; }
        /// <summary>
        /// Read-only and always null, so every posted registration carries no picture.
        /// </summary>
        public string Picture => null;
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }

    }
}
