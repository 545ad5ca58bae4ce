/*
 * Drives the password-reset screen. The user types an email into ForgotPasswordModel, and
 * SendCommand checks connectivity, that an address is present and its shape. It then asks the
 * authentication service to start a reset and reports the outcome in an error dialog or a toast.
 * BackToLoginCommand only navigates to the login page. IsBusy is raised while sending and cleared
 * in the finally block on every path.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Extensions;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.UserProfile.Models;
using MelriTix.Modules.UserProfile.Services;
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Unity;

namespace MelriTix.Modules.UserProfile.ViewModels
{
    class ForgotPasswordPageViewModel : PrismBaseViewModel
    {
        /// <summary>
        /// The container is kept instead of the service, so IAuthenticationService is resolved at
        /// each send rather than once at construction.
        /// </summary>
        readonly Unity.IUnityContainer unityContainer;
        private readonly INavigationService navigationService;
        public ForgotPasswordPageViewModel(INavigationService navigationService, Unity.IUnityContainer unityContainer) : base(navigationService)
        {
            this.navigationService = navigationService;
            this.unityContainer = unityContainer;
            Title = "Forgot Password";
            // Starts with an empty model so the view can bind Email straight away.
            ForgotPasswordModel = new ForgotPasswordModel();

            BackToLoginCommand = new DelegateCommand(OnBackToLoginCommand);
            SendCommand = new DelegateCommand(OnSendCommand);
        }

        private ForgotPasswordModel _forgotPasswordModel;
        public ForgotPasswordModel ForgotPasswordModel
        {
            get { return _forgotPasswordModel; }
            set
            {
                // Reassigning an equal model returns early and raises no PropertyChanged.
                if (Object.Equals(_forgotPasswordModel, value))
                    return;

                _forgotPasswordModel = value; OnPropertyChanged();
            }
        }
        public ICommand BackToLoginCommand { get; }
        public ICommand SendCommand { get; }

        private async void OnBackToLoginCommand()
        {
            await navigationService.NavigateAsync("NavigationPage/LoginPage");
        }
        private async void OnSendCommand()
        {
            try
            {
                IsBusy = true;
                // A return inside try still runs the finally block, so IsBusy is reset after each
                // early exit.
                if (!IsConnected) { UserDialogs.Instance.ShowError("Please connect to the internet and try again"); return; }
                if (String.IsNullOrEmpty(ForgotPasswordModel.Email)) { UserDialogs.Instance.Toast("Please enter your email."); return; }

                ForgotPasswordModel.Email = ForgotPasswordModel.Email.Trim();

                // Accepts one or more word characters, dots or hyphens on each side of a single @.
                // "a.b@x-y.com" matches, "a@b@c" fails because @ is outside the set, and "a@b"
                // passes because no dot is required.
                Regex regex = new Regex(@"^([\w\.\-]+)@([\w\.\-]+)$");
                if (!regex.IsMatch(ForgotPasswordModel.Email)) { UserDialogs.Instance.ShowError("Please enter correct email."); return; }

                var result = await unityContainer.Resolve<IAuthenticationService>().ForgotPassword(ForgotPasswordModel);
                // A null result, a transport error and an unsuccessful result all show the same
                // not-found message.
                if (result == null || result.HasError || !result.Result.IsSuccess) { UserDialogs.Instance.ShowError("We could not find an account with this email."); return; }
                UserDialogs.Instance.Toast("Password reset instructions have been sent to your email.");
            }
            catch (Exception ex)
            {
                // Exceptions are only printed; the user sees no message, and finally still clears
                // IsBusy.
                ex.Print();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
