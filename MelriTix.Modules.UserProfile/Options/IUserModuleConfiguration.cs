namespace MelriTix.Modules.UserProfile.Options
{
    /// <summary>
    /// Module settings read by the user profile and login screens.
    /// </summary>
    public interface IUserModuleConfiguration
    {
        /// <summary>
        /// Options for User Profile Page
        /// </summary>
        UserProfilePageOptions UserProfilePageOptions { get; set; }
        /// <summary>
        /// Options for Login Page
        /// </summary>
        LoginPageOptions LoginPageOptions { get; set; }
        /// <summary>
        /// The default backend url
        /// </summary>
        string DefaultBackendUrl { get; set; }
        /// <summary>
        /// The default domain
        /// </summary>
        string DefaultDomain { get; set; }
        /// <summary>
        /// Specifies whether login uses Username+Password or phone number+OTP
        /// </summary>
        LoginType LoginType { get; set; }
        /// <summary>
        /// Specifies what the user will receive an OTP with - mobile number or email
        /// </summary>
        OtpWith OtpWith { get; set; }
        /// <summary>
        /// Text to be displayed on Register page
        /// </summary>
        string RegisterText { get; set; }
        /// <summary>
        /// Run synchronise after registering anonymously
        /// </summary>
        bool RunAfterRegisteringSynchronise { get; set; }
        /// <summary>
        /// Specifies the profile background image
        /// </summary>
        string BackgroundImageUrl { get; set; }
        /// <summary>
        /// Specifies the profile title before registration
        /// </summary>
        string BeforeRegistrationTitle { get; set; }
        /// <summary>
        /// Specifies the profile title after registration
        /// </summary>
        string AfterRegistrationTitle { get; set; }
        /// <summary>
        /// Specifies the root page URL after logging in
        /// </summary>
        string RootPageUrl { get; set; }
        /// <summary>
        /// Specifies whether:
        /// - the username should be only without the domain (eg. UserName) OR 
        /// - the username should be with the domain if the username contains a backslash in it (eg. Domain\UserName) OR
        /// - the username should be with the domain if the username contains a backslash without in it, and also without if only the typed username contains a backslash (eg. Domain\UserName)
        /// </summary>
        bool UseFullDomainUsername { get; set; }
    }
}
