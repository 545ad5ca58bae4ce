/*
 * Edits and saves the user's profile. The form starts from Settings.UserProfile, and module
 * configuration decides which fields show and which texts appear. Choosing a town is a round trip:
 * OnSelectTown opens "TownPicker", and the chosen town returns as the "town" parameter in
 * OnNavigatingTo, which copies it into UserProfile. Submitting validates the form and, when the
 * device is connected, saves through the authentication service. It then stores the returned
 * profile in Settings and LorverelSettings, announces a banner update, and can run each module's
 * post-registration sync. Last, it goes to ReportIncidentPage if the page was opened with
 * "contactsRequired", and otherwise to the root page. A blank LorverelSettings.Token marks the
 * unregistered state for both the title and the welcome message.
 */
using System.Linq;
using System.Net.Http;
using Acr.UserDialogs;
using FormsToolkit;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core;
using MelriTix.Core.Behaviors;
using MelriTix.Core.Extensions;
using MelriTix.Core.Models;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.ServiceRequests.Model;
using MelriTix.Modules.UserProfile.Helpers;
using MelriTix.Modules.UserProfile.Models;
using MelriTix.Modules.UserProfile.Options;
using MelriTix.Modules.UserProfile.Services;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelriTix.Modules.UserProfile.ViewModels
{
    public class UserProfilePageViewModel : PrismBaseViewModel, INavigatingAware
    {
        bool showBranch;
        bool showAccountNumber;
        bool showTown;
        bool isFromIncidentType;
        MelriTix.Core.Models.UserProfile userProfile;
        DelegateCommand submitUserProfileCommand;
        DelegateCommand selectTownCommand;
        IAuthenticationService authenticationService;
        IncidentType incidentType;
        Town town;
        string thankYouText;
        string slogan;

        /// <summary>
        /// Computed on every read from the stored token and raises no change notification of its
        /// own. It is true exactly when OnNavigatingTo picks the before-registration title.
        /// </summary>
        public bool ShowWelcomeMessage => string.IsNullOrWhiteSpace(LorverelSettings.Token);

        public bool ShowBranch
        {
            get => showBranch;
            set
            {
                if (showBranch == value)
                    return;

                showBranch = value;
                OnPropertyChanged();
            }
        }

        public bool ShowAccountNumber
        {
            get => showAccountNumber;
            set
            {
                if (showAccountNumber == value)
                    return;

                showAccountNumber = value;
                OnPropertyChanged();
            }
        }

        public bool ShowTown
        {
            get => showTown;
            set
            {
                if (showTown == value)
                    return;

                showTown = value;
                OnPropertyChanged();
            }
        }

        public bool IsFromIncidentType
        {
            get => isFromIncidentType;
            set
            {
                if (isFromIncidentType == value)
                    return;

                isFromIncidentType = value;
                OnPropertyChanged();
            }
        }

        public MelriTix.Core.Models.UserProfile UserProfile
        {
            get => userProfile;
            set
            {
                if (Equals(userProfile, value))
                    return;

                userProfile = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand SubmitUserProfileCommand
        {
            get => submitUserProfileCommand;
            set
            {
                if (Equals(submitUserProfileCommand, value))
                    return;

                submitUserProfileCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand SelectTownCommand
        {
            get => selectTownCommand;
            set
            {
                if (Equals(selectTownCommand, value))
                    return;

                selectTownCommand = value;
                OnPropertyChanged();
            }
        }

        private readonly IUserModuleConfiguration _configuration;

        IAuthenticationService _authenticationService
        {
            get => authenticationService;
            set
            {
                if (Equals(authenticationService, value))
                    return;

                authenticationService = value;
                OnPropertyChanged();
            }
        }

        public IncidentType IncidentType
        {
            get => incidentType;
            set
            {
                if (Equals(incidentType, value))
                    return;

                incidentType = value;
                OnPropertyChanged();
            }
        }

        public Town Town
        {
            get => town;
            set
            {
                if (Equals(town, value))
                    return;

                town = value;
                OnPropertyChanged();
            }
        }

        public string ThankYouText
        {
            get => thankYouText;
            set
            {
                if (string.Equals(thankYouText, value))
                    return;

                thankYouText = value;
                OnPropertyChanged();
            }
        }

        public string Slogan
        {
            get => slogan;
            set
            {
                if (string.Equals(slogan, value))
                    return;

                slogan = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// _configuration is resolved first because the lines after it read page options from it.
        /// </summary>
        public UserProfilePageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            _configuration = unityContainer.Resolve<IUserModuleConfiguration>();
            SubmitUserProfileCommand = new DelegateCommand(SavingUserDetails);
            _authenticationService = unityContainer.Resolve<IAuthenticationService>();
            SelectTownCommand = new DelegateCommand(OnSelectTown);
            UserProfile = Settings.UserProfile;

            // A Town is rebuilt from the stored profile only when a town name was saved, so an
            // earlier choice shows again. TownId is cast to long for the Id.
            if (!string.IsNullOrWhiteSpace(UserProfile.TownName))
            {
                Town = new Town()
                {
                    Id = (long)UserProfile.TownId,
                    Name = UserProfile.TownName,
                };
            }

            ShowTown = _configuration.UserProfilePageOptions.ShowTowns;
            ShowBranch = _configuration.UserProfilePageOptions.ShowBranches;
            ThankYouText = _configuration.UserProfilePageOptions.ThankYouText;
            Slogan = _configuration.UserProfilePageOptions.Slogan;
            ShowAccountNumber = _configuration.UserProfilePageOptions.ShowAccountNumber;
        }

        public UserProfilePageOptions PageOptions => _configuration.UserProfilePageOptions;

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            
            Title = string.IsNullOrWhiteSpace(LorverelSettings.Token) ? _configuration.BeforeRegistrationTitle : _configuration.AfterRegistrationTitle;

            // Only the key's presence counts and its value is never read. Nothing here sets the
            // flag back to false.
            if (parameters.ContainsKey("contactsRequired"))
            {
                IsFromIncidentType = true;
            }

            if (parameters.ContainsKey("incidentType"))
                IncidentType = (IncidentType)parameters["incidentType"];

            // Runs when TownPicker goes back with a selection. The town's name and id are copied
            // straight into UserProfile, so the town check at save time sees the choice.
            if (parameters.ContainsKey("town"))
            {
                Town = new Town();
                Town = (Town)parameters["town"];
                UserProfile.TownName = Town.Name;
                UserProfile.TownId = Town.Id;

                var userProf = UserProfile;
                UserProfile = userProf;
            }
        }

        /// <summary>
        /// Opens the picker and passes the current profile as "profile". The result comes back
        /// through OnNavigatingTo, not through this method.
        /// </summary>
        private async void OnSelectTown()
        {
            var navParams = new NavigationParameters
            {
                { "profile", UserProfile }
            };
            await _navigationService.NavigateAsync("TownPicker", navParams);
        }

        /// <summary>
        /// Every validation failure returns before the loading dialog is shown. After that point,
        /// each early return hides the dialog itself, and the success and exception paths reach the
        /// HideLoading at the end.
        /// </summary>
        private async void SavingUserDetails()
        {
            try
            {
                // Name, phone and email checks run only when the page was opened for an incident
                // report or the options make login details mandatory. Otherwise these fields may
                // be saved as they are.
                if (IsFromIncidentType || _configuration.UserProfilePageOptions.IsLoginDetailsMandatory)
                {
                    if (!EntryValidatorBehavior.IsValidName(UserProfile.Firstname))
                    {
                        UserDialogs.Instance.Alert("Valid first name is required");
                        return;
                    }

                    if (!EntryValidatorBehavior.IsValidName(UserProfile.Lastname))
                    {
                        UserDialogs.Instance.Alert("Valid last name is required");
                        return;
                    }

                    if (!EntryValidatorBehavior.IsValidPhoneNumber(UserProfile.MobileNumber))
                    {
                        UserDialogs.Instance.Alert("Please provide valid phone number");
                        return;
                    }

                    // Email is optional: it is only checked when something was typed.
                    if (!string.IsNullOrWhiteSpace(UserProfile.Email))
                        if (!EntryValidatorBehavior.IsValidEmail(UserProfile.Email))
                        {
                            UserDialogs.Instance.Alert("Email is not valid");
                            return;
                        }
                }
                
               
                // The town check is independent of the contact-details gate above, and depends
                // only on the IsTownMandatory option.
                if (string.IsNullOrWhiteSpace(UserProfile.TownName) && _configuration.UserProfilePageOptions.IsTownMandatory)
                {
                    UserDialogs.Instance.Alert("Please select a town");
                    return;
                }

                UserDialogs.Instance.ShowLoading();

                // IsConnected comes from the base view model. When it is false, nothing is saved
                // and the else branch only shows a message.
                if (IsConnected)
                {
                    UserProfile.HasCompletedRegistration = true;
                    

                    // Empty device registration ids and a zero Id are filled in from the stored
                    // profile, so the save still carries the identifiers the app already holds.
                    if (string.IsNullOrWhiteSpace(UserProfile.DeviceRegistrationId))
                    {
                        UserProfile.DeviceRegistrationId = Settings.UserProfile.DeviceRegistrationId;
                    }
                    
                    if (UserProfile.Id == 0)
                    {
                        UserProfile.Id = Settings.UserProfile.Id;
                    }

                    // The picked Town overrides the profile's town fields once more right before
                    // saving.
                    if (Town != null)
                    {
                        UserProfile.TownId = Town?.Id;
                        UserProfile.TownName = Town.Name;
                    }

                    var userProfile = await _authenticationService.SaveUserProfileAsync(UserProfile);
                    // A null result from the service is handled as a network failure: the dialog
                    // is hidden and the user is told to check the connection.
                    if (userProfile == null)
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Alert("Network error occurred, please check if you are connected to the internet",
                            "Notice");
                        return;
                    }

                    // The stored profile is replaced with the server's copy, which the constructor
                    // reads the next time this page is built.
                    Settings.SetUserProfile(userProfile);

                    // Builds a second copy of the saved user for LorverelSettings and the banner
                    // update. It takes the server's returned values, not the form's.
                    var employee = new Employee
                    {
                        UserId = userProfile.Id,
                        Firstname = userProfile.Firstname,
                        Lastname = userProfile.Lastname,
                        MobileNumber = userProfile.MobileNumber,
                        Email = userProfile.Email
                    };

                    LorverelSettings.SetUserInfo(employee);
                    MessagingService.Current.SendMessage("updateBannerTitle", employee);

                    // Every loaded module that implements ILorverelModule is resolved and synced
                    // one after another. A failure in one is printed and skipped, so the rest
                    // still run.
                    if (_configuration.UserProfilePageOptions.RunAfterRegisteringSynchronise)
                    {
                        var modules = ModuleLoader.Modules;
                        foreach (var m in modules)
                        {
                            if (m.ImplementedInterfaces.Contains(typeof(ILorverelModule)))
                            {
                                try
                                {
                                    var type = m.AsType();
                                    var module = ModuleLoader.Container.Resolve(type);
                                    await ((ILorverelModule)module).AfterRegisteringSynchronise();
                                }
                                catch (System.Exception ex)
                                {
                                    ex.Print();
                                }
                            }
                        }
                    }

                    // In the incident flow, the IncidentType received in OnNavigatingTo is passed
                    // on together with a flag telling the report page where the user came from.
                    if (IsFromIncidentType)
                    {
                        var navparams = new NavigationParameters();
                        navparams.Add("isFromIncidentTypePage", true);
                        navparams.Add("incidentType", IncidentType);

                        await _navigationService.NavigateAsync("ReportIncidentPage", navparams);
                    }
                    else
                    {
                        // The success alert appears only once "Logged In" has been set, and it is
                        // set after the first successful save on this path. For example, the first
                        // save shows no alert, navigates and stores "true"; a later save finds
                        // "true" and shows "Profile successfully updated".
                        if (!string.IsNullOrWhiteSpace(Preferences.Get("Logged In", string.Empty)))
                        {
                            UserDialogs.Instance.Alert("Profile successfully updated");
                        }
                        // An absolute URI makes Prism reset the navigation stack, so the user
                        // lands on the root page with no way back to this form.
                        await _navigationService.NavigateAsync(
                            new System.Uri("/" + _configuration.RootPageUrl, System.UriKind.Absolute));
                        Preferences.Set("Logged In","true");
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    // Android gets a short network notice, while other platforms get advice about
                    // Wi-Fi and mobile data.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        UserDialogs.Instance.Alert("A network error occurred",
                            "Notice");
                    }
                    else
                    {
                        UserDialogs.Instance.Alert("Connect to wifi or switch on mobile data for the app on device settings",
                            "No Internet connection.");
                    }
                    return;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from validation, the save, settings or navigation ends here. It is
                // printed, a general alert is shown, and control falls through to hide the loading
                // dialog.
                ex.Print();
                UserDialogs.Instance.Alert(
                    "Something went wrong when updating your information, please check your internet connection. If the problem persists please contact the adminstrator");
            }
            UserDialogs.Instance.HideLoading();
        }
    }
}
