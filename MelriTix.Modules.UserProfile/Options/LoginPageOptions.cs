/*
 * Login page options: the app title, and whether to show a banner image and where it comes from.
 */
using MelriTix.Core.Options;

namespace MelriTix.Modules.UserProfile.Options
{
    public class LoginPageOptions:PageOptions
    {
        public string AppTitle { get; set; }
        public bool ShowBannerImage { get; set; }
        public string BannerUrl { get; set; }
    }
}
