/*
 * Module-wide settings read by the authentication service and the view models. The constructor
 * turns off synchronising after registration and sets the root page URL; every other member stays
 * at its default until set.
 */
namespace MelriTix.Modules.UserProfile.Options
{
    public class UserModuleConfiguration : IUserModuleConfiguration
    {
        public UserModuleConfiguration()
        {
            RunAfterRegisteringSynchronise = false;
            RootPageUrl = "NavigationPage/GridHomePage";
        }
        public UserProfilePageOptions UserProfilePageOptions { get; set; }
        public LoginPageOptions LoginPageOptions { get; set; }
        public string BackgroundImageUrl { get; set; }
        /// <summary>
        /// When true, backend discovery is skipped and the whole username, domain included, is sent
        /// for a token.
        /// </summary>
        public bool UseFullDomainUsername { get; set; }
        public string DefaultBackendUrl { get; set; }
        public string DefaultDomain { get; set; }
        public LoginType LoginType { get; set; }
		public OtpWith OtpWith { get; set; }
		public string RegisterText { get; set; }
		public bool RunAfterRegisteringSynchronise { get; set; }
		public string BeforeRegistrationTitle { get; set; }
		public string AfterRegistrationTitle { get; set; }
		public string RootPageUrl { get; set; }
    }
}
