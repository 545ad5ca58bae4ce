/*
 * Holds a person's contact and profile fields for JSON mapping, plus two computed display values
 * that are excluded from serialization.
 */
using Newtonsoft.Json;
using System;

namespace MelriTix.Modules.Events.Models
{
    public class ConnectedColleagues
    {
        /// <summary>
        /// Only the listed fields start empty. FacilityId, JobTitle, Department, and the phone,
        /// social and nullable numeric fields stay null.
        /// </summary>
        public ConnectedColleagues()
        {
            // Name fields start empty rather than null; FullName also takes a null assigned
            // later, for example by JSON, as empty.
            OwnerId = string.Empty;
            Firstname = string.Empty;
            Lastname = string.Empty;
            Title = string.Empty;
            Description = string.Empty;
            ListingIndex = string.Empty;
            Email = string.Empty;
            OfficeNumber = string.Empty;
            PictureUrl = string.Empty;
        }


        public Int32? OwnerType { get; set; }
        public string OwnerId { get; set; }
        public string FacilityId { get; set; }

        public string Title { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string JobTitle { get; set; }
        public string Description { get; set; }
        public string ListingIndex { get; set; }
        public string Email { get; set; }
        public string CellPhoneNumber { get; set; }
        public string OfficeNumber { get; set; }
        public string TwitterHandle { get; set; }
        
        public string WhatsApp { get; set; }
        public string PictureUrl { get; set; }
        public string Department { get; set; }
        public decimal? Rating { get; set; }
        public int? NumRatings { get; set; }
        public int? Flags { get; set; }
        public string TelephoneNumber { get; set; }

        [JsonIgnore]
        public string FullName
        {
            get
            {
                // Each part is trimmed and joined by one space. With a missing last name the
                // result ends in that space, and with both parts null it is a single space.
                return Firstname?.Trim() + " " + Lastname?.Trim();
            }
        }

        [JsonIgnore]
        public string ImageUrl
        {
            get
            {
                // A null or empty PictureUrl falls back to a bundled placeholder image name, so a
                // freshly built object shows the placeholder.
                return string.IsNullOrEmpty(PictureUrl) ? "iconprofileholder.png" : PictureUrl;
            }
        }
    }
}
