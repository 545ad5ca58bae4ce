/*
 * Backs the one-time-password sign-in screen. The code goes to a mobile number, or to an email
 * when the configuration's OtpWith is Email. Constructing the view model writes the configured
 * default backend URL and domain into SheshaSettings. The verification command guards against
 * re-entry with IsBusy and checks the chosen input. It calls OtpSignAsync and maps three failure
 * shapes to different dialogs, one of which falls through to skipping registration. On success it
 * opens VerificationCodePage with both contact values. The skip command marks the user
 * unauthenticated and skipped, then resets navigation to the home grid.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Acr.UserDialogs;
using Unity;
using Microsoft.AppCenter.Crashes;
using MelriTix.Core.Extensions;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.UserProfile.Options;
using MelriTix.Modules.UserProfile.Services;

namespace MelriTix.Modules.UserProfile.ViewModels
{
    public class LoginWithCellNumberPageViewModel : PrismBaseViewModel
    {
        private readonly IAuthenticationService _authenticationService;
        public readonly IUserModuleConfiguration _userModuleConfiguration;
 

        public LoginWithCellNumberPageViewModel(INavigationService navigationService, Unity.IUnityContainer unityContainer) : base(navigationService)
        {
            _userModuleConfiguration = unityContainer.Resolve<IUserModuleConfiguration>();
            _authenticationService = unityContainer.Resolve<IAuthenticationService>();
            VerificationCode = new DelegateCommand(async () => await OnVerificationCodeCommandAsync());
            // Each construction overwrites SheshaSettings.BackendUrl and Domain with the
            // configured defaults, replacing any values set earlier.
            SheshaSettings.BackendUrl = _userModuleConfiguration.DefaultBackendUrl;
            SheshaSettings.Domain = _userModuleConfiguration.DefaultDomain;
            RegisterCommand = new DelegateCommand(OnRegisterCommand);
            SkipRegisterCommand = new DelegateCommand(OnSkipRegisterCommand);
            // Any OtpWith value other than Email leaves OtpWithEmail false. That flag picks which
            // field is checked and which is sent.
            if (_userModuleConfiguration.OtpWith == OtpWith.Email)
                OtpWithEmail = true;
            RegisterText = _userModuleConfiguration.RegisterText;

        }

        private async void OnSkipRegisterCommand()
        {
            // Both flags are persisted before navigating, so later code reading SheshaSettings
            // sees the skipped, unauthenticated state.
            SheshaSettings.UserAuthenticated = false;
            SheshaSettings.RegistrationSkipped = true;
            // The absolute path replaces the whole navigation stack with the master-detail home.
            await _navigationService.NavigateAsync("/AppMasterDetailPage/NavigationPage/GridHomePage");

        }
   

        public LoginPageOptions PageOptions => _userModuleConfiguration.LoginPageOptions;

        private String _mobileNumber;
        public String MobileNumber
        {
            get { return _mobileNumber; }
            set
            {
                if (String.Equals(_mobileNumber, value, StringComparison.Ordinal))
                    return;

                _mobileNumber = value; OnPropertyChanged();
            }
        }

        private string _registerText;

        public string RegisterText
        {
            get { return _registerText; }
            set
            {
                if (String.Equals(_registerText, value, StringComparison.Ordinal))
                    return;

                _registerText = value; OnPropertyChanged();
            }
        }


        private DelegateCommand _verificationCode;
        public DelegateCommand VerificationCode
        {
            get { return _verificationCode; }
            set
            {
                if (Object.Equals(_verificationCode, value))
                    return;

                _verificationCode = value; OnPropertyChanged();
            }
        }
        public DelegateCommand RegisterCommand { get; }

        private DelegateCommand _skipRegisterCommand;
        public DelegateCommand SkipRegisterCommand
        {
            get { return _skipRegisterCommand; }
            set
            {
                if (Object.Equals(_skipRegisterCommand, value))
                    return;

                _skipRegisterCommand = value; OnPropertyChanged();
            }
        }

        private String _email;
        public String Email
        {
            get { return _email; }
            set
            {
                if (String.Equals(_email, value, StringComparison.Ordinal))
                    return;

                _email = value; OnPropertyChanged();
            }
        }

        private bool _otpWithEmail;
        public bool OtpWithEmail
        {
            get { return _otpWithEmail; }
            set
            {
                if (_otpWithEmail == value)
                    return;

                _otpWithEmail = value; OnPropertyChanged();
            }
        }

        private void OnRegisterCommand()
        {
            _navigationService.NavigateAsync("NavigationPage/RegisterPage");
        }

        private async Task OnVerificationCodeCommandAsync()
        {
            // The command has no CanExecute, so this check is what stops a second tap from
            // starting a parallel request.
            if(IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                if (!IsConnected)
                {
                    UserDialogs.Instance.Alert("Please connect to the internet and try again");
                    IsBusy = false;
                    return;
                }
                // These checks test for null only; an empty string passes on to the service.
                if (MobileNumber == null && !OtpWithEmail) { UserDialogs.Instance.ShowError("Please enter mobile number"); return; }
                if (Email == null && OtpWithEmail) { UserDialogs.Instance.ShowError("Please enter email"); return; }

                UserDialogs.Instance.ShowLoading("Loading...");

                // The same OtpSignAsync is called with either the email or the mobile number,
                // chosen by OtpWithEmail.
                var results = OtpWithEmail ? await _authenticationService.OtpSignAsync(Email) : await _authenticationService.OtpSignAsync(MobileNumber);

                // A -100 status with an error shows an SMS failure. It also reports an exception
                // built from the reason phrase to App Center Crashes.
                if (results.HasError && results.Error.StatusCode == -100)
                {
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.ShowError("Failed to send the sms, something went wrong please contact the adminstrator");
                    IsBusy = false;
                        var exception = new Exception(results.Error.ReasonPhrase + ". This occures when trying to get the otp from the backend");
                    Crashes.TrackError(exception);

                    return;
                }

                // Checked before the generic HasError branch, so a meta code of "500" always leads
                // to skipping registration. The ?. operators make a null Result or Meta skip this
                // branch.
                if (results.Result?.Meta?.Code == "500")
                {
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync("Sorry your e-mail address was not recognised. Please contact the conference team by tapping 'Connect with Us' from the app home page.");
                    IsBusy = false;
                    // OnSkipRegisterCommand is async void and not awaited, so the return runs
                    // before its navigation completes.
                    OnSkipRegisterCommand();
 
                    return;
                }

                // Any remaining error, including ones with a non-null status, shows the generic
                // SMS failure.
                if (results.HasError)
                 {
                    UserDialogs.Instance.HideLoading();

                    UserDialogs.Instance.ShowError("Failed to send the sms");
                    IsBusy = false;

                    return;
                }

                
                    // Both values are added even when one is null, so the next page receives
                    // whichever contact was used.
                    var param = new NavigationParameters();
                    param.Add("mobileNumber", MobileNumber);
                    param.Add("email", Email);
                    

                    await _navigationService.NavigateAsync("VerificationCodePage", param);
            } catch (Exception ex) {
                ex.Print();
                UserDialogs.Instance.HideLoading();
                // The alert is started without await.
                UserDialogs.Instance.AlertAsync("An error occured trying to connect, please check your connectivity. If the error persists please contact the adminstrator");
            } finally {
                // Runs on every path, including the early returns, so the loader is hidden and
                // IsBusy is cleared.
                UserDialogs.Instance.HideLoading();
                IsBusy = false;
            }
        }
    }
}
