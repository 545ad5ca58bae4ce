/*
 * Describes the app user's profile: identity, contact details, base facility and region ids, three
 * emergency numbers, device details and town, plus a registration flag. The constructor seeds most
 * strings to empty and turns broadcast notifications on.
 */
using Akavache;

namespace MelriTix.Core.Models
{
    public class UserProfile : BaseModel<long>
    {
        public UserProfile()
        {
            // HasCompletedRegistration has no initializer, so it is still false here and the
            // defaults are applied to every new instance.
            if (!HasCompletedRegistration)
            {
                AppInstanceId = string.Empty;
                Alias = string.Empty;
                Firstname = string.Empty;
                Lastname = string.Empty;
                ReceiveBroadcastNotifications = true;
                Email = string.Empty;
                MobileNumber = string.Empty;
                HomeAddress = string.Empty;
                BaseFacilityId = string.Empty;
                BaseRegionId = string.Empty;
                BaseSubRegionId = string.Empty;
                EmergencyNumber1 = string.Empty;
                EmergencyNumber2 = string.Empty;
                EmergencyNumber3 = string.Empty;
                HasCompletedRegistration = false;
            }
        }

        public string AppInstanceId { get; set; }

        public string Alias { get; set; }
        /// <summary>
        /// Title, AppUsername, UserName, DeviceRegistrationId, MinicipalityAccNo, DeviceInformation
        /// and TownName are not seeded and start as null.
        /// </summary>
        public string Title { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }

        public bool ReceiveBroadcastNotifications { get; set; }

        public string Email { get; set; }
        public string MobileNumber { get; set; }
        public string HomeAddress { get; set; }

        public string BaseFacilityId { get; set; }
        public string BaseRegionId { get; set; }
        public string BaseSubRegionId { get; set; }

        public string EmergencyNumber1 { get; set; }
        public string EmergencyNumber2 { get; set; }
        public string EmergencyNumber3 { get; set; }

        public bool HasCompletedRegistration { get; set; }

        public string AppUsername { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// C# concatenation treats null as empty, so Firstname "X" with Lastname null yields "X ",
        /// and two empty names yield a single space.
        /// </summary>
        public string FullName => Firstname + " " + Lastname;

        public string DeviceRegistrationId { get; set; }

        public string MinicipalityAccNo { get; set; }

        public string DeviceInformation { get; set; }

        public string TownName { get; set; }

        /// <summary>
        /// Being nullable, an unset town id stays null and is kept distinct from id 0.
        /// </summary>
        public long? TownId { get; set; }

    }
}
