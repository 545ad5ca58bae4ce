/*
 * Backs the sign-up form. Each navigation to the page starts a fresh RegisterModel. The register
 * command checks connectivity, strips spaces from the email and validates the fields in order,
 * stopping at the first failure. It then registers with the email as the user name, and the
 * returned string decides the outcome: blank is an error, "User already exits" prompts a login,
 * and any other value becomes the user name. The configured LoginType then sends the user to the
 * verification page (Otp) or signs them in at once, and that sign-in stores the user and
 * credentials before going to the configured root page.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Behaviors;
using MelriTix.Core.Enum;
using MelriTix.Core.Extensions;
using MelriTix.Core.Models;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.UserProfile.Models;
using MelriTix.Modules.UserProfile.Options;
using MelriTix.Modules.UserProfile.Services;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Unity;

namespace MelriTix.Modules.UserProfile.ViewModels
{
    public class RegisterPageViewModel : PrismBaseViewModel
    {


        private const string PhoneRegex = "^[0-9+]*$";

        private IAuthenticationService dataService;

        /// <summary>
        /// Resolved from the container in the constructor rather than injected.
        /// </summary>
        IAuthenticationService _dataService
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

        private IUnityContainer unityContainer;

        public IUnityContainer _unityContainer
        {
            get { return unityContainer; }
            set
            {
                if (Equals(unityContainer, value))
                    return;

                unityContainer = value;
                this.OnPropertyChanged();
            }
        }

        private DelegateCommand registerCommand;

        public DelegateCommand RegisterCommand
        {
            get { return registerCommand; }
            set
            {
                if (Equals(registerCommand, value))
                    return;

                registerCommand = value;
                this.OnPropertyChanged();
            }
        }

        private DelegateCommand goToLoginPageCommand;

        public DelegateCommand GoToLoginPageCommand
        {
            get { return goToLoginPageCommand; }
            set
            {
                if (Equals(goToLoginPageCommand, value))
                    return;

                goToLoginPageCommand = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Form data bound to the page; it is replaced on every OnNavigatingTo, and the register
        /// flow assumes it is non-null.
        /// </summary>
        private RegisterModel registerModel;

        public RegisterModel RegisterModel
        {
            get { return registerModel; }
            set
            {
                if (Equals(registerModel, value))
                    return;

                registerModel = value;
                this.OnPropertyChanged();
            }
        }

        private IUserModuleConfiguration configuration;

        /// <summary>
        /// LoginType chooses between OTP verification and an immediate sign-in; RootPageUrl is
        /// where a successful sign-in lands.
        /// </summary>
        private IUserModuleConfiguration _configuration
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

        public RegisterPageViewModel(IUserModuleConfiguration configuration, INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {

            // The container must be assigned before the next line, because Resolve is called on
            // it.
            _unityContainer = unityContainer;
            _dataService = _unityContainer.Resolve<IAuthenticationService>();
            RegisterCommand = new DelegateCommand(OnRegisterCommand);
            GoToLoginPageCommand = new DelegateCommand(OnGoToLoginPageCommand);
            _configuration = configuration;
        }

        async void OnGoToLoginPageCommand()
        {
            // A relative URI, so LoginPage is pushed on top of this page.
            await _navigationService.NavigateAsync("LoginPage");
        }

        /// <summary>
        /// Returns true only for input of at least three characters made entirely of digits and
        /// '+', such as "+27"; "12" and "12-34" fail.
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
        /// Validation runs before the try block, so its alerts appear without a loading dialog, and
        /// the first failing field ends the command.
        /// </summary>
        async void OnRegisterCommand()
        {

            if (!IsConnected)
            {
                UserDialogs.Instance.ShowError("Please connect to the internet in order to register", 2000);
                return;
            }
            if(!string.IsNullOrWhiteSpace(RegisterModel.Email))
            {
                RegisterModel.Email = RegisterModel.Email.Replace(" ", "");
            }
            if (!EntryValidatorBehavior.IsValidName(RegisterModel.FirstName))
            {
                UserDialogs.Instance.Alert("Please enter valid first name");
                return;
            }
            if (!EntryValidatorBehavior.IsValidName(RegisterModel.LastName))
            {
                UserDialogs.Instance.Alert("Please enter valid last name");
                return;
            }
            if (!EntryValidatorBehavior.IsValidEmail(RegisterModel.Email))
            {
                UserDialogs.Instance.Alert("Please enter valid email");
                return;
            }
            if (!EntryValidatorBehavior.IsValidPhoneNumber(RegisterModel.CellPhone))
            {
                UserDialogs.Instance.Alert("Please enter valid phone number");
                return;
            }
            if (string.IsNullOrWhiteSpace(RegisterModel.Password))
            {
                UserDialogs.Instance.Alert("Please enter a valid password");
                return;
            }
            if (string.IsNullOrWhiteSpace(RegisterModel.ConfirmPassword))
            {
                UserDialogs.Instance.Alert("Please confirm the password");
                return;
            }
            if (RegisterModel.ConfirmPassword != RegisterModel.Password)
            {
                UserDialogs.Instance.Alert(
                    "The password and confirm password should be the same");
                return;
            }

            try
            {
                // Set before the request and left set whether or not registration succeeds.
                LorverelSettings.IsExternalUser = true;
                UserDialogs.Instance.ShowLoading();
                // The email is sent as the user name; a successful response replaces it below.
                RegisterModel.UserName = RegisterModel.Email;
                var result = await _dataService.RegisterUser(RegisterModel);

                if(string.IsNullOrWhiteSpace(result.Result))
                {
                    UserDialogs.Instance.Alert("An error occured trying to register", "Ooops Error");
                }
                else
                {
                    // An exact, case-sensitive match on the server's reply text.
                    if (result.Result.Equals("User already exits"))
                    {
                        UserDialogs.Instance.Alert("Please use your email to login", "Account exits");
                    }
                    else
                    {
                        // The returned value becomes the user name that
                        // UserLoginAuthenticationAsync signs in with.
                        RegisterModel.UserName = result.Result;

                        // The OTP path navigates to an absolute URI with no parameters; the
                        // verification page does not receive the form data from here.
                        if (_configuration.LoginType == LoginType.Otp)
                        {
                            await _navigationService.NavigateAsync("/VerificationCodePage");
                        }
                        else
                        await UserLoginAuthenticationAsync();
                    }

                }
               
            }
            catch (Exception ex)
            {
                // Shown for any exception, which is printed but not reported to Crashes.
                UserDialogs.Instance.Alert("An error occured trying to register", "Ooops Error");
                ex.Print();
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
            
        }



        /// <summary>
        /// A new model clears any values left over from an earlier visit.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            RegisterModel = new RegisterModel();
        }


        /// <summary>
        /// Signs in with the registered credentials. On success it stores the user, the user name
        /// and the password in LorverelSettings and then navigates to the root page.
        /// </summary>
        private async Task UserLoginAuthenticationAsync()
        {

            bool isAuthenticated = false;
            if (!IsConnected)
            {
                UserDialogs.Instance.ShowError("Please connect to the internet in order to log in", 2000);
                return;
            }
            UserDialogs.Instance.ShowLoading("Logging in...");
            try
            {
                // Success is judged by the stored LorverelSettings.Token after this call, not by a
                // token in the result, so both the absence of an error and a non-blank stored
                // token are needed.
                var result = await _dataService.GetTokenAsync(RegisterModel.UserName, RegisterModel.Password);

                if (result.HasError || string.IsNullOrWhiteSpace(LorverelSettings.Token))
                {
                    isAuthenticated = false;
                }
                else
                {
                    // A null user ends the flow with a message that depends on connectivity; the
                    // return inside try still runs finally.
                    var user = await _dataService.GetCurrentUserAsync();
                    if (user == null)
                    {
                        if (!IsConnected)
                        {
                            await UserDialogs.Instance.AlertAsync("Connection problem", "There is no internet connection", "Close");
                        }
                        else
                        {
                            await UserDialogs.Instance.AlertAsync("Connection problem", "Cannot connect to server. Please check Login and Password.", "Close");
                        }
                        return;
                    }
                    else
                    {
                        // Company and position come from the form and overwrite the fetched values
                        // before the user is stored.
                        user.CompanyName = RegisterModel.CompanyName;
                        user.Position = RegisterModel.Position;
                        LorverelSettings.SetUserInfo(user);
                        LorverelSettings.UserName = RegisterModel.UserName ?? "";
                        // The plain password is kept in settings together with the user name.
                        LorverelSettings.Password = RegisterModel.Password;
                        isAuthenticated = true;
                        LorverelSettings.UserAuthenticated = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Print();
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("An error was encountered trying to access the backend. Please try again later.", 2000);

                // Returning here skips navigation; finally hides the dialog again.
                return;
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }


            if (isAuthenticated)
            {
                // An absolute URI, so the root page replaces the navigation stack.
                await _navigationService.NavigateAsync("/" + _configuration.RootPageUrl);
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("Invalid username and/or password.", 2000);
            }
        }

    }
}
