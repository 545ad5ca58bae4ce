/*
 * Keeps app settings and the signed-in user's details as key/value entries in Xamarin.Essentials
 * Preferences, with each static property reading or writing the store on every access and caching
 * nothing. Preferences cannot hold null, so nullable dates are stored as DateTime.MinValue and
 * nullable numbers as 0, and dates are read back through GetDate, which turns that sentinel back
 * into null. SetUserInfo writes the whole Employee as JSON and also fills the id, name and role
 * keys, whose setters are private so only that method can write them. The password is kept in
 * SecureStorage instead, and a few flags near the end are plain static properties held only in
 * memory.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using MelriTix.Core.Interfaces;
using MelriTix.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MelriTix.Core.Settings
{
    public class LorverelSettings
    {
        /// <summary>
        /// Holds the JSON text of the last Employee passed to SetUserInfo; an empty string means no
        /// user has been stored, which GetUserInfo reports as null.
        /// </summary>
        static string UserInfo
        {
            get => Xamarin.Essentials.Preferences.Get("LocalUserInfo", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("LocalUserInfo", value);
        }

        /// <summary>
        /// Reads false until something sets it, so a fresh install or cleared preferences look like
        /// a first use.
        /// </summary>
        public static bool IsNotFirstUse
        {
            get => Xamarin.Essentials.Preferences.Get("IsNotFirstUse", false);
            set => Xamarin.Essentials.Preferences.Set("IsNotFirstUse", value);
        }

        public static string LastActive
        {
            get => Xamarin.Essentials.Preferences.Get("LastActive", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("LastActive", value);
        }

        public static string UnitSubname
        {
            get => Xamarin.Essentials.Preferences.Get("UnitSubname", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("UnitSubname", value);
        }

        public static string Pin
        {
            get => Xamarin.Essentials.Preferences.Get("Pin", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("Pin", value);
        }

        public static bool HasUnpulledJobAssignmentsChanges
        {
            get => Xamarin.Essentials.Preferences.Get("HasUnpulledJobAssignmentsChanges", false);
            set => Xamarin.Essentials.Preferences.Set("HasUnpulledJobAssignmentsChanges", value);
        }

        /// <summary>
        /// Null is written as 0 and a missing key also reads as 0, so the getter never yields null
        /// despite the nullable type; setting null and reading it back gives 0.
        /// </summary>
        public static int? NumberOfUnPulledJobAssignments
        {
            get => Xamarin.Essentials.Preferences.Get("NumberOfUnPulledJobAssignments", 0);
            set => Xamarin.Essentials.Preferences.Set("NumberOfUnPulledJobAssignments", value ?? 0);
        }

        public static bool HasUnpushedJobAssignmentsChanges
        {
            get => Xamarin.Essentials.Preferences.Get("HasUnpushedJobAssignmentsChanges", false);
            set => Xamarin.Essentials.Preferences.Set("HasUnpushedJobAssignmentsChanges", value);
        }

        /// <summary>
        /// Only code in this assembly can change this flag, while any caller can read it.
        /// </summary>
        public static bool LogInAutomatically
        {
            get => Xamarin.Essentials.Preferences.Get("LogInAutomatically", false);
            internal set => Xamarin.Essentials.Preferences.Set("LogInAutomatically", value);
        }

        public static string Token
        {
            get => Xamarin.Essentials.Preferences.Get("Token", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("Token", value);
        }

        public static string BackendUrl
        {
            get => Xamarin.Essentials.Preferences.Get("BackendUrl", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("BackendUrl", value);
        }

        public static string Domain
        {
            get => Xamarin.Essentials.Preferences.Get("Domain", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("Domain", value);
        }

        public static int ApplicationId
        {
            get => Xamarin.Essentials.Preferences.Get("ApplicationId", 0);
            set => Xamarin.Essentials.Preferences.Set("ApplicationId", value);
        }

        public static string LogoUrl
        {
            get => Xamarin.Essentials.Preferences.Get("LogoUrl", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("LogoUrl", value);
        }

        #region Settings

        /// <summary>
        /// The colour values are stored as free-form strings and read as empty when unset; nothing
        /// here checks their format.
        /// </summary>
        public static string Color1
        {
            get => Xamarin.Essentials.Preferences.Get("Color1", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("Color1", value);
        }

        public static string Color2
        {
            get => Xamarin.Essentials.Preferences.Get("Color2", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("Color2", value);
        }

        public static string Color3
        {
            get => Xamarin.Essentials.Preferences.Get("Color3", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("Color3", value);
        }

        #endregion

        public static bool Initialised
        {
            get => Xamarin.Essentials.Preferences.Get("Initialised", false);
            set => Xamarin.Essentials.Preferences.Set("Initialised", value);
        }

        /// <summary>
        /// Assigning null stores DateTime.MinValue, which GetDate reads back as null, so null
        /// round-trips through the store.
        /// </summary>
        public static DateTime? IncomingLastSync
        {
            get => GetDate("IncomingLastSync");
            set => Xamarin.Essentials.Preferences.Set("IncomingLastSync", value ?? DateTime.MinValue);
        }

        public static DateTime? EmployeesLastSync
        {
            get => GetDate("EmployeesLastSync");
            set => Xamarin.Essentials.Preferences.Set("EmployeesLastSync", value ?? DateTime.MinValue);
        }

        public static bool InitialReferenceDataPullCompleted
        {
            get => Xamarin.Essentials.Preferences.Get("InitialReferenceDataPullCompleted", false);
            set => Xamarin.Essentials.Preferences.Set("InitialReferenceDataPullCompleted", value);
        }

        public static string DeepLinkUrl
        {
            get => Xamarin.Essentials.Preferences.Get("DeepLinkUrl", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("DeepLinkUrl", value);
        }

        public static DateTime? DateLastPulledReferenceData
        {
            get => GetDate("DateLastPulledReferenceData");
            internal set => Xamarin.Essentials.Preferences.Set("DateLastPulledReferenceData", value ?? DateTime.MinValue);
        }

        public static bool InitialMaterialsDataPullCompleted
        {
            get => Xamarin.Essentials.Preferences.Get("InitialMaterialsDataPullCompleted", false);
            set => Xamarin.Essentials.Preferences.Set("InitialMaterialsDataPullCompleted", value);
        }

        /// <summary>
        /// Stored under the key "Id" rather than "UserId", and only SetUserInfo can write it.
        /// </summary>
        public static long UserId
        {
            get => Xamarin.Essentials.Preferences.Get("Id", 0L);
            private set => Xamarin.Essentials.Preferences.Set("Id", value);
        }

        /// <summary>
        /// Joins the two stored names with one space, so with neither name set the result is a
        /// single space rather than an empty string.
        /// </summary>
        public static string DisplayName => FirstName + " " + LastName;

        public static string UserName
        {
            get => Xamarin.Essentials.Preferences.Get("UserName", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("UserName", value);
        }

        /// <summary>
        /// Kept in the platform's secure storage, not in the preferences.
        /// </summary>
        public static string Password
        {
            // Blocks the calling thread until secure storage answers; a missing entry comes back
            // as null and is returned as an empty string.
            get => Xamarin.Essentials.SecureStorage.GetAsync("Password").Result ?? string.Empty;
            set => Xamarin.Essentials.SecureStorage.SetAsync("Password", value).Wait();
        }

        /// <summary>
        /// Stored under the key "PasswordHash" and read as 0 when missing.
        /// </summary>
        public static int PasswordHashCode
        {
            get => Xamarin.Essentials.Preferences.Get("PasswordHash", 0);
            set => Xamarin.Essentials.Preferences.Set("PasswordHash", value);
        }

        public static string FirstName
        {
            get => Xamarin.Essentials.Preferences.Get("FirstName", string.Empty);
            private set => Xamarin.Essentials.Preferences.Set("FirstName", value);
        }

        public static string LastName
        {
            get => Xamarin.Essentials.Preferences.Get("LastName", string.Empty);
            private set => Xamarin.Essentials.Preferences.Set("LastName", value);
        }

        public static string UserRole
        {
            get => Xamarin.Essentials.Preferences.Get("UserRole", string.Empty);
            private set => Xamarin.Essentials.Preferences.Set("UserRole", value);
        }

        /// <summary>
        /// As with the other nullable numbers, null is written as 0 and a missing key reads as 0,
        /// so callers see 0 and not null for "no role".
        /// </summary>
        public static long? UserRoleId
        {
            get => Xamarin.Essentials.Preferences.Get("UserRoleId", 0L);
            private set => Xamarin.Essentials.Preferences.Set("UserRoleId", value ?? 0L);
        }

        public static bool IsDeviceRegisterd
        {
            get => Xamarin.Essentials.Preferences.Get("IsDeviceRegisterd", false);
            set => Xamarin.Essentials.Preferences.Set("IsDeviceRegisterd", value);
        }

        public static bool IsExternalUser
        {
            get => Xamarin.Essentials.Preferences.Get("IsExternalUser", false);
            set => Xamarin.Essentials.Preferences.Set("IsExternalUser", value);
        }

        public static string DeviceRegistrationId
        {
            get => Xamarin.Essentials.Preferences.Get("DeviceRegistrationId", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("DeviceRegistrationId", value);
        }

        public static DateTime? DateLastPulledJobAssignments
        {
            get => GetDate("DateLastPulledJobAssignments");
            internal set => Xamarin.Essentials.Preferences.Set("DateLastPulledJobAssignments", value ?? DateTime.MinValue);
        }

        public static DateTime? LastImageUpdated
        {
            get => GetDate("LastImageUpdated");
            set => Xamarin.Essentials.Preferences.Set("LastImageUpdated", value ?? DateTime.MinValue);
        }
        /// <summary>
        /// Builds the download address from BackendUrl, Token and LastImageUpdated, formatting the
        /// date with its default culture text; a null date leaves "date=" empty. Each new
        /// LastImageUpdated value changes the URL text.
        /// </summary>
        public static string ProfilePictureUrl
        {
            get => string.Format("{0}/File/DownloadProfilePic?access_token={1}&date={2}", BackendUrl, Token, LastImageUpdated);
        }

        /// <summary>
        /// Same query as ProfilePictureUrl but aimed at the /api/FileApi path on the same backend.
        /// </summary>
        public static string ProfilePic
        {
            get => string.Format("{0}/api/FileApi/DownloadProfilePic?access_token={1}&date={2}", BackendUrl, Token, LastImageUpdated);
        }


        public static int NotificationBadge
        {
            get => Xamarin.Essentials.Preferences.Get("NotificationBadge", 0);
            // The count is written to preferences before the platform badge service is asked to
            // show it, so the stored value is kept even if the SetBadge call fails.
            set
            {
                Xamarin.Essentials.Preferences.Set("NotificationBadge", value);
                var badgeNotification = DependencyService.Get<IBadgeNotification>();
                badgeNotification.SetBadge(value);
            }
        }

        /// <summary>
        /// Separates "not stored" from a stored 0: a null or empty key, or a key with no entry,
        /// gives null, otherwise the stored int.
        /// </summary>
        public static int? GetNotificationBadge(string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            return Xamarin.Essentials.Preferences.ContainsKey(key) ? Xamarin.Essentials.Preferences.Get(key, 0) : (int?)null;
        }

        public static int FloodBadge
        {
            get => Xamarin.Essentials.Preferences.Get("FloodBadge", 0);
            set => Xamarin.Essentials.Preferences.Set("FloodBadge", value);
        }

        /// <summary>
        /// Serialises the whole Employee first, then copies selected fields into their own keys so
        /// they can be read without parsing the JSON. Only the first role in Roles is used; with no
        /// roles the role name becomes null and the role id is stored as 0.
        /// </summary>
        public static void SetUserInfo(Employee user)
        {
            UserInfo = JsonConvert.SerializeObject(user);
            UserId = user.UserId;
            FirstName = user?.Firstname;
            LastName = user?.Lastname;
            UserRole = user?.Roles?.FirstOrDefault()?.RoleName;
            UserRoleId = user?.Roles?.FirstOrDefault()?.RoleId;
        }

        /// <summary>
        /// Any JSON that fails to parse is swallowed and reported as null, the same result as when
        /// no user was ever stored.
        /// </summary>
        public static Employee GetUserInfo()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(UserInfo)) return null;

                return JsonConvert.DeserializeObject<Employee>(UserInfo);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a stored date, treating DateTime.MinValue as "never set" because every nullable
        /// date setter stores MinValue in place of null. The default is returned for that sentinel
        /// and for any other date on the first or last calendar day.
        /// </summary>
        static DateTime? GetDate(string name, DateTime? defaultValue = null)
        {
            try
            {
                var date = Xamarin.Essentials.Preferences.Get(name, DateTime.MinValue);
                if (date == DateTime.MinValue)
                    return defaultValue;

                // A value such as MinValue plus a few hours is not equal to MinValue but shares
                // its calendar day, so it is caught here rather than by the check above.
                if (date.Date == DateTime.MinValue.Date || date.Date == DateTime.MaxValue.Date)
                    return defaultValue;

                return date;
            }
            catch
            {
                // Any exception while reading returns null rather than defaultValue, so a
                // caller-supplied default is not used in that case.
                return null;
            }
        }

        public static string UserLocationName
        {
            get => Xamarin.Essentials.Preferences.Get("UserLocationName", string.Empty);
            set => Xamarin.Essentials.Preferences.Set("UserLocationName", value);
        }

        /// <summary>
        /// Saved as the JSON of a Maps Position and read back through PositionJson, whose property
        /// names match Position's latitude and longitude fields. When nothing is stored a fixed
        /// fallback coordinate is returned, never null.
        /// </summary>
        public static Position UserLocation
        {
            get
            {
                var locString = Xamarin.Essentials.Preferences.Get("UserLastKnowLocation", string.Empty);
                if (!string.IsNullOrWhiteSpace(locString))
                {
                    var loc = JsonConvert.DeserializeObject<PositionJson>(locString);
                    return new Position(loc.Latitude, loc.Longitude);
                }
                return new Position(-30.559482, 22.937505999999985);
            }
            set
            {
                Xamarin.Essentials.Preferences.Set("UserLastKnowLocation", JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// These four properties live only in memory: they start as false or null on each launch
        /// and are never written to preferences.
        /// </summary>
        public static bool RefreshInboxItems { get; set; }

        public static bool UserAuthenticated { get; set; }

        public static bool RegistrationSkipped { get; set; }

        public static string CellPhone { get; set; }

        public static DateTime? AppInstallationDate
        {
            get => GetDate("AppInstallationDate");
            set => Xamarin.Essentials.Preferences.Set("AppInstallationDate", value ?? DateTime.MinValue);
        }

        /// <summary>
        /// Reading gives null when nothing is stored; unlike GetUserInfo, a JSON parse failure here
        /// is not caught and reaches the caller.
        /// </summary>
        public static AppUpdate AppUpdate
        {
            get
            {
                var updateJson = Xamarin.Essentials.Preferences.Get("AppUpdate", (string)null);
                if (string.IsNullOrWhiteSpace(updateJson)) return null;

                return JsonConvert.DeserializeObject<AppUpdate>(updateJson);
            }
            set
            {
                // A null assignment is ignored, so once an update has been stored this property
                // cannot clear it.
                if (value == null) return;

                var updateJson = JsonConvert.SerializeObject(value);

                Xamarin.Essentials.Preferences.Set("AppUpdate", updateJson);
            }
        }
    }

    /// <summary>
    /// Plain holder with Latitude and Longitude setters so Json.NET can rebuild the values written
    /// by the UserLocation setter before they are turned into a Position.
    /// </summary>
    class PositionJson
    {
        public double Latitude { get;  set; }

        public double Longitude { get; set; }
    }
}
