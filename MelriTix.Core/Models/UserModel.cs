namespace MelriTix.Core.Models
{
    /// <summary>
    /// A user of the app as the users API lists them.
    /// </summary>
    public class UserModel : BaseModel<long>
    {
        public string Firstname { get; set; }
        public string Lastname { get; set; }

        /// <summary>
        /// Joins the names with one space, so two empty names give " ".
        /// </summary>
        public string FullName => Firstname + " " + Lastname;

        public string Email { get; set; }
        public string MobileNumber { get; set; }
        public string Occupation { get; set; }
        public string Location { get; set; }
        public string ImageUrl { get; set; }
    }
}
