using MelriTix.Core.Enum;
using MelriTix.Core.Models;

namespace MelriTix.Modules.Contacts.Models
{
    /// <summary>
    /// A person or organisation of the contact list (speakers, sponsors, nominees, sessions). Users
    /// are mapped onto it to be shown on the same details page.
    /// </summary>
    public class Contact : BaseModel<System.Guid>
    {
        public string Firstname { get; set; }
        public string Lastname { get; set; }

        /// <summary>
        /// Joins the names with one space, as the users' FullName does.
        /// </summary>
        public string FullName => Firstname + " " + Lastname;

        public string Title { get; set; }
        public string Department { get; set; }
        public int ListingIndex { get; set; }

        /// <summary>
        /// Null for speakers; 1 sponsor, 2 nominee, 4 break-away session.
        /// </summary>
        public int? ContactFlags { get; set; }

        public string Email { get; set; }
        public string CellPhoneNumber { get; set; }
        public string OfficeNumber { get; set; }
        public string TelephoneNumber { get; set; }
        public string WhatsApp { get; set; }
        public string PictureUrl { get; set; }
        public string Location { get; set; }
        public string FacebookHandle { get; set; }
        public string LinkedInHandle { get; set; }
        public string GooglePlusHandle { get; set; }
        public string TwitterHandle { get; set; }

        /// <summary>
        /// Copied from the module configuration by the details pages.
        /// </summary>
        public FieldsVisibility FieldsVisibility { get; set; }
    }
}
