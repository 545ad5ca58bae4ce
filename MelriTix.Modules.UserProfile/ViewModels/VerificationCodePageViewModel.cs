/*
 * Drives the page where a user enters a one-time code. OnNavigatingTo takes the mobile number and
 * email from navigation, and VerifyCodeCommandExecuted sends the code together with whichever of
 * the two the module's OtpWith selects. Email codes lead to ProfilePage with the returned
 * employee. Other codes need a stored token and a downloaded current user before the app opens its
 * home page. The cancel command only navigates back.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Extensions;
using MelriTix.Core.Models;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.UserProfile.Options;
using MelriTix.Modules.UserProfile.Services;
using Unity;
using Xamarin.Forms;

namespace MelriTix.Modules.UserProfile.ViewModels
{
    public class VerificationCodePageViewModel : PrismBaseViewModel
	{
	    private string _registerText;
		private string _mobileNumber;
		private string _code;
		private string _email;
		private DelegateCommand _verifyCodeCommand;
		private DelegateCommand _cancelCommand;
		public IUserModuleConfiguration _userModuleConfiguration;
		private readonly IAuthenticationService _authenticationService;

		public VerificationCodePageViewModel(
			INavigationService navigationService,
			IUnityContainer unityContainer
		) : base(navigationService)
		{
			_userModuleConfiguration = unityContainer.Resolve<IUserModuleConfiguration>();
			_authenticationService = unityContainer.Resolve<IAuthenticationService>();
			VerifyCodeCommand = new DelegateCommand(async () => await VerifyCodeCommandExecuted());

			CancelCommand = new DelegateCommand(OnCancelCommand);

			RegisterText = _userModuleConfiguration.RegisterText;
		}

		private async void OnCancelCommand()
		{
			await _navigationService.GoBackAsync();
		}

		public LoginPageOptions PageOptions => _userModuleConfiguration.LoginPageOptions;

		public string RegisterText
		{
			get => _registerText;
			set => SetProperty(ref _registerText, value);
		}

		public string MobileNumber
		{
			get => _mobileNumber;
			set => SetProperty(ref _mobileNumber, value);
		}

		public string Code
		{
			get => _code;
			set => SetProperty(ref _code, value);
		}
		public string Email
		{
			get => _email;
			set => SetProperty(ref _email, value);
		}

		public DelegateCommand VerifyCodeCommand
		{
			get => _verifyCodeCommand;
			set => SetProperty(ref _verifyCodeCommand, value);
		}

		public DelegateCommand CancelCommand
		{
			get => _cancelCommand;
			set => SetProperty(ref _cancelCommand, value);
		}

		/// <summary>
		/// Reads the mobile number and email handed over by the page that navigated here;
		/// VerifyCodeCommandExecuted uses one of them.
		/// </summary>
		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			MobileNumber = (string)parameters["mobileNumber"];
			Email = (string)parameters["email"];
		}

		public async Task VerifyCodeCommandExecuted()
		{
			IsBusy = true;
			bool isAuthenticated = false;
			// When offline, the method stops before showing the loading dialog, so only IsBusy
			// needs resetting.
			if (!IsConnected)
			{
				UserDialogs.Instance.ShowError("Please connect to the internet in order to log in");
				IsBusy = false;
				return;
			}

			UserDialogs.Instance.ShowLoading("Logging in...");

			try
			{
				// With OtpWith.Email the email is checked, otherwise the mobile number. Null
				// values are sent as empty strings.
				string verifyCodeId = _userModuleConfiguration.OtpWith == OtpWith.Email ? Email : MobileNumber;
				var result = await _authenticationService.VerifyTokenAsync(Code ?? "", verifyCodeId ?? "");

				if(_userModuleConfiguration.OtpWith == OtpWith.Email)
                {
					// Email codes are judged by the meta code in the body. "200" opens ProfilePage
					// with the employee and the code, "500" shows the server's message, and any
					// other code ends in "Unable to Verify Code".
					if (result.Result.Meta.Code == "200")
					{
						var param = new NavigationParameters
						{
							{"employee", result.Result.Data},
							{"code", Code}
						};

						await _navigationService.NavigateAsync("ProfilePage", param);
						return;
					}
					else if (result.Result.Meta.Code == "500")
					{
						UserDialogs.Instance.ShowError(result.Result.Meta.Message);
						return;
					}
					else if (result.HasError || result.Result.Meta.Code != "200")
					{
						isAuthenticated = false;
					}
				}
				else if (result.HasError || string.IsNullOrWhiteSpace(SheshaSettings.Token))
				{
					isAuthenticated = false;
				}
				else
				{
					// GetCurrentUserAsync already shows its own toast on failure. The alert that
					// follows tells a lost connection apart from a server problem, and the method
					// returns without the "Unable to Verify Code" message.
					var user = await _authenticationService.GetCurrentUserAsync();
					if (user == null)
					{
						if (!IsConnected)
						{
							await UserDialogs.Instance.AlertAsync("Connection problem", "There is no internet connection", "Close");
						}
						else
						{
							await UserDialogs.Instance.AlertAsync("Connection problem", "Cannot connect to server. Please check Verification code.",
								"Close");
						}

						return;
					}

					isAuthenticated = true;
				}
			}
			catch (Exception ex)
			{
				ex.Print();
				UserDialogs.Instance.HideLoading();
				UserDialogs.Instance.ShowError("An error was encountered trying to access the backend. Please try again later.");
				return;
			}
			finally
			{
				// The finally block also runs for the returns inside try, so busy state and
				// loading are cleared on every path out of it.
				UserDialogs.Instance.HideLoading();
				IsBusy = false;
			}

			if (isAuthenticated)
			{
				UserDialogs.Instance.ShowLoading("Please wait as we prepare the application to be used for the first time.");
				// The leading "/" makes Prism reset the navigation stack, so the verification page
				// is not left on the back stack.
				await _navigationService.NavigateAsync($"/AppMasterDetailPage/NavigationPage/GridHomePage");
				UserDialogs.Instance.HideLoading();
			}
			else
			{
				UserDialogs.Instance.HideLoading();
				UserDialogs.Instance.ShowError("Unable to Verify Code");
			}

			IsBusy = false;
		}
	}
}
