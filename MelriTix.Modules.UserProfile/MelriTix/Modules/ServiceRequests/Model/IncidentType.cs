/*
 * Holds the settings of one incident type, deriving from BaseModel<Guid>: text shown to users,
 * nullable integer settings for individual fields with their labels, a marker URL, a
 * contact-details flag, an order index and flags.
 */
using MelriTix.Core.Models;
using System;

namespace MelriTix.Modules.ServiceRequests.Model
{
    public class IncidentType:BaseModel<Guid>
    {
        public IncidentType()
        {
            // The chained assignment starts all four strings as empty rather than null; the label
            // strings and MarkerUrl are not set here and stay null.
            HintText = Description = Name = Category = string.Empty;
            // Only these four nullable fields start at 0; LocationField, IsPublicFieldDefault,
            // TextField1 and TextField2 are left null, so readers must handle both null and 0.
            FacilityField = IsPublicField = VictimNameField = DescriptionField = 0;
            OrderIndex = 0;
        }

        /// <summary>
        /// IncidentType category
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// Name of the IncidentType
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Hint text displayed when the IncidentType is selected by the user
        /// </summary>
        public string HintText { get; set; }
        /// <summary>
        /// Description of IncidentType
        /// </summary>
        public string Description { get; set; }


        public int? LocationField { get; set; }
        public string LocationFieldLabel { get; set; }
        public int? DescriptionField { get; set; }
        public int? VictimNameField { get; set; }
        public int? IsPublicFieldDefault { get; set; }
        public int? IsPublicField { get; set; }
        public int? FacilityField { get; set; }
        public string FacilityFieldLabel { get; set; }
        public int? TextField1 { get; set; }
        public string TextField1Label { get; set; }
        public int? TextField2 { get; set; }
        public string TextField2Label { get; set; }
        public string MarkerUrl { get; set; }
        public bool ContactDetailsRequired { get; set; }
        public int OrderIndex { get; set; }
        public long? Flags { get; set; }
    }
}
