/*
 * Backs the username-and-password login screen. The constructor resolves the authentication
 * service and module configuration. LoginCommand is enabled only while both fields hold
 * non-whitespace text. When run, it trims the username and requires the name@domain form.
 * UserLoginAuthenticationAsync then fetches a token, checks SheshaSettings.Token and loads the
 * current user. It stores the credentials in SheshaSettings and resets navigation to the
 * configured root page. The other commands navigate to the registration or cell-number login
 * pages.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Acr.UserDialogs;
using Unity;
using MelriTix.Core.ApiClient;
using MelriTix.Modules.UserProfile.Options;
using MelriTix.Modules.UserProfile.Services;
using MelriTix.Core.ViewModels;
using MelriTix.Core.Settings;
using MelriTix.Core.Extensions;

namespace MelriTix.Modules.UserProfile.ViewModels
{
    public class LoginPageViewModel : PrismBaseViewModel
    {
        private readonly IUserModuleConfiguration _configuration;
        private readonly IAuthenticationService _authenticationService;
        public LoginPageViewModel(INavigationService navigationService, Unity.IUnityContainer unityContainer) : base(navigationService)
        {
            _authenticationService = unityContainer.Resolve<IAuthenticationService>();
            _configuration = unityContainer.Resolve<IUserModuleConfiguration>();
            VerificationCommand = new DelegateCommand(OnVerificationCommand);
            // PageOptions reads _configuration, so this line depends on _configuration having been
            // assigned just above.
            Title = PageOptions.Title;
            AppTitle = _configuration.LoginPageOptions.AppTitle;
            // ObservesProperty makes the command re-query LoginCommandCanExecute whenever UserName
            // or Password raises PropertyChanged. IsBusy is not observed, so IsNotBusy is re-read
            // only on those changes.
            LoginCommand = new DelegateCommand(async () => await OnLoginCommandExecuted(), LoginCommandCanExecute)
                .ObservesProperty(() => UserName)
                .ObservesProperty(() => Password);
            RegisterCommand = new DelegateCommand(OnRegisterCommand);
        }

        public LoginPageOptions PageOptions => _configuration.LoginPageOptions;

        private String _userName;
        public String UserName
        {
            get { return _userName; }
            set
            {
                // Ordinal comparison, so a change in letter case alone still counts as a new value
                // and notifies.
                if (String.Equals(_userName, value, StringComparison.Ordinal))
                    return;

                _userName = value; OnPropertyChanged();
            }
        }

        private String _password;

        public String Password
        {
            get { return _password; }
            set
            {
                if (String.Equals(_password, value, StringComparison.Ordinal))
                    return;

                _password = value; OnPropertyChanged();
            }
        }

        public DelegateCommand LoginCommand { get; }
        public DelegateCommand RegisterCommand { get; }

        private DelegateCommand _verificationCommand;
        public DelegateCommand VerificationCommand
        {
            get { return _verificationCommand; }
            set
            {
                if (Object.Equals(_verificationCommand, value))
                    return;

                _verificationCommand = value; OnPropertyChanged();
            }
        }

        private string _appTitle;

        public string AppTitle
        {
            get { return _appTitle; }
            set
            {
                if (String.Equals(_appTitle, value, StringComparison.Ordinal))
                    return;

                _appTitle = value; OnPropertyChanged();
            }
        }

        private void OnVerificationCommand()
        {
            // The navigation task is not awaited; the handler returns before navigation finishes.
            _navigationService.NavigateAsync("LoginWithCellNumberPage");
        }

        private void OnRegisterCommand()
        {
            _navigationService.NavigateAsync("NavigationPage/RegisterPage");
        }
        private async Task OnLoginCommandExecuted()
        {
            try
            {
                IsBusy = true;

                // Assigning the trimmed text back raises PropertyChanged, which also re-evaluates
                // LoginCommand.
                UserName = UserName.Trim();
                if (String.IsNullOrEmpty(UserName) || String.IsNullOrEmpty(Password)) 
                {
                    UserDialogs.Instance.Toast("Please enter username and password");
                    return;
                }

                // Same pattern as the password-reset screen: the part after @ is treated as the
                // domain, for example "jo@site" passes.
                Regex regex = new Regex(@"^([\w\.\-]+)@([\w\.\-]+)$");
                if (!regex.IsMatch(UserName)) { UserDialogs.Instance.ShowError("The Username should be followed by the domain you are trying to log into e.g. [username]@[domain]'."); return; }
 
                // UserLoginAuthenticationAsync handles its own errors and dialogs; this outer
                // catch covers the trimming and validation steps.
                await UserLoginAuthenticationAsync();
            }
            catch (Exception ex)
            {
                ex.Print();
            }
            finally
            {
                IsBusy = false;
            }
        }


        private async Task UserLoginAuthenticationAsync()
        {
            // Stays false unless every step succeeds. After the finally block it decides between
            // navigating and showing the invalid-credentials error.
            bool isAuthenticated = false;

            if (!IsConnected) {
                UserDialogs.Instance.ShowError(error: "Please connect to the internet in order to log in", timeoutMilliseconds: 2000);
                return;
            }

            UserDialogs.Instance.ShowLoading("Logging in...");
            try
            {
                ApiResponse<Core.Models.Token> result;
    
                // The ?? "" fallbacks pass empty strings rather than null to the service.
                result = await _authenticationService.GetTokenAsync(UserName ?? "", Password ?? "");

                // Success needs both an error-free response and a non-blank SheshaSettings.Token.
                // The token is read from settings, not from result, so the check depends on the
                // value held in settings after the call.
                if (result.HasError || String.IsNullOrWhiteSpace(SheshaSettings.Token))
                {
                    isAuthenticated = false;
                }
                else
                {
                    var user = await _authenticationService.GetCurrentUserAsync();
                    if (user == null)
                    {
                        // A missing user is reported as offline or as a server or credential
                        // problem, based on a fresh connectivity check. The return skips both
                        // navigation and the invalid-credentials error.
                        if (!IsConnected)
                            await UserDialogs.Instance.AlertAsync("Connection problem", "There is no internet connection", "Close");
                        else
                            await UserDialogs.Instance.AlertAsync("Connection problem", "Cannot connect to server. Please check Login and Password.", "Close");
                        return;
                    }

                    // Credentials are persisted only after the current user has loaded.
                    SheshaSettings.UserName = UserName;
                    SheshaSettings.Password = Password;
                    isAuthenticated = true;
                }
            } catch (Exception ex) {
                ex.Print();
                // The loader is hidden before the error is shown; finally calls HideLoading again.
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError(error: "An error was encountered trying to access the backend. Please try again later.", timeoutMilliseconds: 2000);
                return;
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
            if (isAuthenticated)
            {   
                // The leading "/" makes Prism navigate absolutely and replace the stack, so Back
                // does not return to login. A RootPageUrl of "Home" becomes "/Home".
                await _navigationService.NavigateAsync("/" + _configuration.RootPageUrl);
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError(error: "Invalid username and/or password.", timeoutMilliseconds: 2000);
            }
        }

        private bool LoginCommandCanExecute()
        {
            // Whitespace-only input counts as empty, so "  " keeps the command disabled.
            return !string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password) && IsNotBusy;
        }
    }
}
