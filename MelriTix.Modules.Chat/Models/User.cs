namespace MelriTix.Modules.Chat.Models
{
    /// <summary>
    /// A registered user the signed-in user can chat with.
    /// </summary>
    public class User
    {
        public string MobileNumber { get; set; }
        public string ProfilePictureUrl { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
    }
}
