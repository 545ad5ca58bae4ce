/*
 * Drives a profile screen that both finishes account activation for a newly verified user and
 * edits an existing user's profile. The constructor fills the name, image, title and mode from the
 * user info and token held in LorverelSettings; a blank token means registration mode.
 * OnNavigatingTo then takes the verification code and an optional employee from the previous page.
 * The picture command only keeps the chosen photo's bytes, and OnUpdateCommand uploads them later.
 * In registration mode, OnUpdateCommand first activates the account, then saves the profile, marks
 * the user authenticated, moves to the home page and asks every module to synchronise.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Enum;
using MelriTix.Core.Extensions;
using MelriTix.Core.Models;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.UserProfile.Options;
using MelriTix.Modules.UserProfile.Services;
using System;
using System.Text.RegularExpressions;
using Unity;

namespace MelriTix.Modules.UserProfile.ViewModels
{
    public class ProfilePageViewModel : PrismBaseViewModel
    {
        /// <summary>
        /// Used to resolve the authentication service and, after a successful update, to run
        /// Synchronise on the registered modules.
        /// </summary>
        IUnityContainer _unityContainer { get; }

        private IUserModuleConfiguration configuration;
        public IUserModuleConfiguration _configuration
        {
            get
            {
                return configuration;
            }
            set
            {
                if (Equals(configuration, value))
                    return;

                configuration = value;
                this.OnPropertyChanged();
            }
        }
        private bool isRegistration;

        /// <summary>
        /// Set once in the constructor: true when no token was stored at that moment, so the page
        /// is completing a registration rather than editing.
        /// </summary>
        public bool IsRegistration
        {
            get { return isRegistration; }
            set
            {
                if (isRegistration == value)
                    return;

                isRegistration = value;
                this.OnPropertyChanged();
            }
        }


        /// <summary>
        /// Matches strings made only of digits and plus signs, including the empty string, so
        /// IsValidPhoneNumber checks length separately.
        /// </summary>
        private const string PhoneRegex = "^[0-9+]*$";

        /// <summary>
        /// Returns true only for input of at least three characters that are all digits or '+'. For
        /// example "+27" passes, "12" fails on length and "12 34" fails the pattern because of the
        /// space.
        /// </summary>
        public static bool IsValidPhoneNumber(string input)
        {
            Regex rx = new Regex(PhoneRegex);
            var result = false;
            if (string.IsNullOrWhiteSpace(input))
            {
                result = false;
            }
            else if (input.Length < 3)
            {
                result = false;
            }
            else if (rx.IsMatch(input))
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// The employee being edited; OnUpdateCommand reads its Password and ConfirmPassword and
        /// stores it back to LorverelSettings.
        /// </summary>
        private Employee profile;

        /// <summary>
        /// The one-time code the verification page checked, handed over as "code"; it signs the
        /// verified user in once so that the account can be activated with the new password.
        /// </summary>
        private string verificationCode;

        public Employee Profile
        {
            get { return profile; }
            set
            {
                if (Equals(profile, value))
                    return;

                profile = value;
                this.OnPropertyChanged();
            }
        }

        private string fullName;

        public string FullName
        {
            get { return fullName; }
            set
            {
                if (string.Equals(fullName, value, StringComparison.Ordinal))
                    return;

                fullName = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Filled by OnProfilePicCommand; a non-null value makes OnUpdateCommand upload it. Array
        /// Equals compares references, so assigning a new array with the same content still raises
        /// a change.
        /// </summary>
        private byte[] photoBytes;

        public byte[] PhotoBytes
        {
            get { return photoBytes; }
            set
            {
                if (Equals(photoBytes, value))
                    return;

                photoBytes = value;
                this.OnPropertyChanged();
            }
        }

        private DelegateCommand profilePicCommand;

        public DelegateCommand ProfilePicCommand
        {
            get { return profilePicCommand; }
            set
            {
                if (Equals(profilePicCommand, value))
                    return;

                profilePicCommand = value;
                this.OnPropertyChanged();
            }
        }

        private DelegateCommand updateCommand;

        public DelegateCommand UpdateCommand
        {
            get { return updateCommand; }
            set
            {
                if (Equals(updateCommand, value))
                    return;

                updateCommand = value;
                this.OnPropertyChanged();
            }
        }

        private IAuthenticationService dataService;

        public IAuthenticationService _dataService
        {
            get { return dataService; }
            set
            {
                if (Equals(dataService, value))
                    return;

                dataService = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the upload result; its FileId is copied into Profile.ImageId during an update.
        /// </summary>
        private StoredFileResult imageId;

        public StoredFileResult ImageId
        {
            get { return imageId; }
            set
            {
                if (Equals(imageId, value))
                    return;

                imageId = value;
                this.OnPropertyChanged();
            }
        }
        private MelriTix.Core.Models.UserProfile userProfile;

        public MelriTix.Core.Models.UserProfile UserProfile
        {
            get { return userProfile; }
            set
            {
                if (Equals(userProfile, value))
                    return;

                userProfile = value;
                this.OnPropertyChanged();
            }
        }
        private string imageUrl;

        public string ImageUrl
        {
            get { return imageUrl; }
            set
            {
                if (string.Equals(imageUrl, value, StringComparison.Ordinal))
                    return;

                imageUrl = value;
                this.OnPropertyChanged();
            }
        }
        private string profileTitle;

        public string ProfileTitle
        {
            get { return profileTitle; }
            set
            {
                if (string.Equals(profileTitle, value, StringComparison.Ordinal))
                    return;

                profileTitle = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Commands are created before any settings are read, so they exist even if reading the
        /// stored image fails below.
        /// </summary>
        public ProfilePageViewModel(IUserModuleConfiguration configuration, INavigationService navigationService, IUnityContainer unityContainer)
            : base(navigationService)
        {
            ProfilePicCommand = new DelegateCommand(OnProfilePicCommand);
            UpdateCommand = new DelegateCommand(OnUpdateCommand);
            _unityContainer = unityContainer;
            _dataService = _unityContainer.Resolve<IAuthenticationService>();
            FullName = LorverelSettings.GetUserInfo()?.FullName;
            // This chain calls GetUserInfo() without the null check used for FullName, so any
            // exception, including one raised when no user is stored, falls back to the
            // placeholder image and is reported to App Center Crashes.
            try
            {
                ImageUrl = !string.IsNullOrEmpty(LorverelSettings.GetUserInfo().ImageId.ToImageUrl()) ? LorverelSettings.GetUserInfo().ImageId.ToImageUrl() : "iconprofileholder.png";
            }
            catch (Exception e)
            {
                ImageUrl = "iconprofileholder.png";
                Crashes.TrackError(e);
                e.Print();
            }
            Profile = LorverelSettings.GetUserInfo();
            _configuration = configuration;
            // A blank token means the account is not yet activated, so the page title reads
            // "Register"; otherwise it reads "Update".
            ProfileTitle = string.IsNullOrWhiteSpace(LorverelSettings.Token) ? "Register" : "Update";
            IsRegistration = string.IsNullOrWhiteSpace(LorverelSettings.Token) ? true : false;
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            // Kept for OnUpdateCommand, which sends it as the credential when requesting a token.
            verificationCode = (string)parameters["code"];
            if (parameters.ContainsKey("employee"))
                Profile = (Employee)parameters["employee"];
            else
            {
                // With no employee passed in, registration mode starts from a blank Employee and
                // edit mode from the stored user info.
                Profile = string.IsNullOrWhiteSpace(LorverelSettings.Token) ? new Employee() : LorverelSettings.GetUserInfo();
                // An empty first name is replaced with the literal placeholder "First name".
                Profile.Firstname = string.IsNullOrEmpty(Profile.Firstname) ? "First name" : Profile.Firstname;
            }
        }

        /// <summary>
        /// Every step runs inside try/finally, so an early return or an exception still hides the
        /// loading dialog.
        /// </summary>
        async void OnUpdateCommand()
        {
            UserDialogs.Instance.ShowLoading("Uploading");
            try
            {
                // This check applies in both modes, so every update needs a non-blank password
                // that equals its confirmation.
                if (Profile.Password != Profile.ConfirmPassword || string.IsNullOrWhiteSpace(Profile.Password))
                {
                    UserDialogs.Instance.Alert("Please make sure your password and confirm password are the same");
                    return;
                }
                // Registration path: sign in once with the email and verification code, store the
                // token and user info, then set the new password.
                if (string.IsNullOrWhiteSpace(LorverelSettings.Token))
                {
                    var result = await _dataService.GetTokenAsync(Profile.Email ?? "", verificationCode ?? "");
                    if (!result.HasError)
                    {
                        LorverelSettings.Token = result.Result.AccessToken;
                        // UserId is copied from Id before saving, so the stored user info carries
                        // it.
                        Profile.UserId = Profile.Id;
                        LorverelSettings.SetUserInfo(Profile);
                        var changePassRes = await _dataService.ChangePassword(Profile);
                        if (!changePassRes.Result.IsSuccess)
                        {
                            UserDialogs.Instance.Alert(
                                "An error occured trying to change the password, please check your connectivity and try again");
                            return;
                        }

                    }
                    else
                    {
                        UserDialogs.Instance.Alert(
                            "An error occured when activating your account, please try to login");
                        return;
                    }
                }
                // Only a newly picked photo is uploaded; a null upload result leaves ImageId
                // unchanged.
                if (PhotoBytes != null)
                {

                    var imageResults = await _dataService.SaveProfilePic(PhotoBytes);
                    if (imageResults != null)
                    {
                        ImageId = imageResults;
                    }
                }
                // ImageId may be from this upload; when it is set, the update time is recorded and
                // the profile points at that file.
                if (ImageId != null)
                {
                    LorverelSettings.LastImageUpdated = DateTime.Now;
                    Profile.ImageId = ImageId.FileId;
                }

                // Saved again so that the image id and any edits made after activation are
                // persisted.
                Profile.UserId = Profile.Id;
                LorverelSettings.SetUserInfo(Profile);
                UserDialogs.Instance.ShowLoading("Please wait as we prepare the application to be used for the first time.");
                // Set before navigating, so the home page starts in the authenticated state; the
                // absolute URI replaces the navigation stack.
                LorverelSettings.UserAuthenticated = true;
                await _navigationService.NavigateAsync("/AppMasterDetailPage/NavigationPage/GridHomePage");
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Toast("Profile updated");


                // Runs after the loading dialog is hidden and the toast is shown; a failure here
                // still reaches the catch and shows the error alert.
                await _unityContainer.ExecuteModulesMethods(x=>x.Synchronise());
            }
            catch (Exception ex)
            {
                ex.Print();
                Crashes.TrackError(ex);
                UserDialogs.Instance.Alert(
                    $"Something went wrong when updating your information, please check your internet connection. If the problem persists please contact the adminstrator");
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Lets the user pick or take a photo; ImageUrl shows its local path as a preview, while
        /// the bytes wait for OnUpdateCommand to upload them.
        /// </summary>
        async void OnProfilePicCommand()
        {
            try
            {
                PhotoService photo = new PhotoService();
                var customImage = await photo.ChooseOrTakeCustomPhoto(true);
                if (customImage != null)
                {
                    PhotoBytes = customImage.ImageByte;
                    ImageUrl = customImage.ImagePath;

                    // Raises the change again even when the setter saw the same path and skipped
                    // its own notification.
                    RaisePropertyChanged("ImageUrl");
                }          
            }
            catch (Exception)
            {
                // Errors here are shown for 2000 ms and are not reported to Crashes.
                UserDialogs.Instance.ShowError("An error occured", 2000);
            }
        }
    }
}
