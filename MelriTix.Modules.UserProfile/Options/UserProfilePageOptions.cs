/*
 * Options for the profile page: which fields show, which are mandatory, the texts to display, and
 * whether to synchronise after registering or updating.
 */
using MelriTix.Core.Options;
using MelriTix.Modules.UserProfile.Models;

namespace MelriTix.Modules.UserProfile.Options
{
    public class UserProfilePageOptions: PageOptions
    {
	    /// <summary>
	    /// The five flags set here are already false by default, as are the other bools left unset.
	    /// </summary>
	    public UserProfilePageOptions()
	    {
            ShowTowns = false;
		    RunAfterRegisteringSynchronise = false;
		    IsTownMandatory = false;
		    ShowAccountNumber = false;
			RunAfterUpdatingSynchronise = false;
	    }
		public bool ShowProfileNote{ get; set; }
		public string ProfileNote { get; set; }
		public bool IsLoginDetailsMandatory { get; set; }
	    public bool ShowTowns { get; set; }
	    public bool ShowAccountNumber { get; set; }
		public bool IsTownMandatory { get; set; }
		public bool ShowBranches { get; set; }
		private UserProfileRequiredFiledEnum RequiredFields { get; set; }
		public bool RunAfterRegisteringSynchronise { get; set; }
		public bool RunAfterUpdatingSynchronise { get; set; }
		public string ThankYouText { get; set; }
		public string Slogan { get; set; }
		public bool ShowSlogan { get; set; }
    }
}
