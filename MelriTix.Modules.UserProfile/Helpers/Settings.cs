/*
 * Keeps the current user profile as JSON in the device preferences under the "UserProfile" key,
 * written by SetUserProfile and read back by the UserProfile getter. When nothing is stored, or
 * the stored text is "null" (what Json.NET writes for a null profile), the getter builds a fresh
 * profile with a new instance id and an encoded new Guid as username, but does not save it.
 */
using Newtonsoft.Json;
using MelriTix.Core.Extensions;
using MelriTix.Core.Models;
using System;
using Xamarin.Essentials;
using UserProfileModel = MelriTix.Core.Models.UserProfile;

namespace MelriTix.Modules.UserProfile.Helpers
{
    public static class Settings
    {
        const string SettingsKey = "settings_key";
        static readonly string SettingsDefault = string.Empty;
        public static UserProfileModel UserProfile {
            get
            {
                var strUserProfile = Preferences.Get("UserProfile", string.Empty);
                if (string.IsNullOrEmpty(strUserProfile) || strUserProfile=="null")
                {
                    var userProfile = new UserProfileModel
                    {
                        AppInstanceId = Guid.NewGuid().ToString()
                };
                    userProfile.AppUsername = System.Guid.NewGuid().Encode();

                    return userProfile;
				}
				else
				{
                    return JsonConvert.DeserializeObject<UserProfileModel>(strUserProfile);
				}
			}
        }
        public static void SetUserProfile(UserProfileModel userProfile)
        {
            Preferences.Set("UserProfile", JsonConvert.SerializeObject(userProfile));
        }

	}
}
