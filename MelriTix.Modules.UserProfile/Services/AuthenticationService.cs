/*
 * Talks to the backend for sign-in, one-time codes, registration, profile saving, towns and
 * passwords, keeping the backend address, domain and access token in properties inherited from
 * BaseDataService. The usual sign-in path is GetTokenAsync, which may first run backend discovery
 * through GetBackendDetailsAsync to set BackendUrl and Domain, then stores the returned access
 * token that later calls send. Profile saving, towns and the profile picture use the one shared
 * client made in the constructor, while the other calls each build their own. The one-time-code
 * calls, the mobile token call and ForgotPassword send an empty token.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Prism.AppModel;
using MelriTix.Core.ApiClient;
using Akavache;
using Xamarin.Forms;
using MelriTix.Core.Models;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Modules.UserProfile.Models;
using MelriTix.Modules.UserProfile.Options;
using MelriTix.Core.Settings;
using Acr.UserDialogs;
using ApiClient = MelriTix.Core.ApiClient;
using MelriTix.Core.Enum;
using MelriTix.Core.Extensions;
using UserProfileModel = MelriTix.Core.Models.UserProfile;

namespace MelriTix.Modules.UserProfile.Services
{
    public class AuthenticationService : BaseDataService, IAuthenticationService
    {
        private readonly IUserModuleConfiguration _configuration;
        protected readonly ApiClient.ApiClient _client;

        public AuthenticationService(IUserModuleConfiguration configuration)
        {
            _configuration = configuration;
            _client = new ApiClient.ApiClient();
            // Starts from the configured default backend. GetTokenAsync replaces it through
            // discovery when it is empty or when the domain changes.
            BackendUrl = configuration.DefaultBackendUrl;
        }

        /// <summary>
        /// Asks the discovery service which backend serves this username. When isNeedSaveBackendUrl
        /// is true and there is no error, it stores the backend URL, application id, logo, three
        /// colours and domain for later calls. The response is returned either way.
        /// </summary>
        public async Task<ApiResponse<BackendDetails>> GetBackendDetailsAsync(string username, bool isNeedSaveBackendUrl = true)
        {
            Username = username;
            var apiRequest = new ApiParameters("https://backend-discovery.example", "api/backend/details");
            apiRequest.AddParameter("username", username);

            var client = new ApiClient.ApiClient();
            var result = await client.GetResponse<BackendDetails>(apiRequest, AccessToken);
            if (!result.HasError & isNeedSaveBackendUrl)
            {
                BackendUrl = result.Result.BackendUrl.TrimEnd('/').TrimEnd('\\');
                ApplicationId = result.Result.ApplicationId;
                LogoUrl = result.Result.LogoUrl;
                Color1 = result.Result.Color1;
                Color2 = result.Result.Color2;
                Color3 = result.Result.Color3;
                Domain = username.Contains("@") ? username.Substring(username.IndexOf('@')) : "";
            }

            return result;
        }

        /// <summary>
        /// Downloads the signed-in employee, stores it through SheshaSettings.SetUserInfo and
        /// returns it. On failure it shows a toast and returns null, which callers check for.
        /// </summary>
        public async Task<Employee> GetCurrentUserAsync()
        {
            var result = await GetEmployee();

            if (!result.HasError)
            {
                var newEmpl = result.Result;

                SheshaSettings.SetUserInfo(newEmpl);

                return newEmpl;
            }

            UserDialogs.Instance.ShowError("Can't download user details");
            return null;
        }

        /// <summary>
        /// With the default id of 0 the path is "api/Employee/Details/0". The call sends the
        /// current AccessToken.
        /// </summary>
        public async Task<ApiResponse<Employee>> GetEmployee(long id = 0)
        {
            var client = new ApiClient.ApiClient();
            var apiRequest = new ApiParameters(BackendUrl, $"api/Employee/Details/{id}");
            apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
            return await client.GetResponse<Employee>(apiRequest, AccessToken);
        }

        /// <summary>
        /// Signs in with the password grant. The work runs inside ExecuteRemote, and a discovery
        /// failure comes back as a 404 ApiError, with no token request made.
        /// </summary>
        public async Task<ApiResponse<Token>> GetTokenAsync(string username, string password)
        {
            return await ExecuteRemote(async () =>
            {
                //call Backend discovery service
                Username = username;

                var client = new ApiClient.ApiClient();
                // Discovery runs only when there is no backend yet or the user's domain differs
                // from the stored one. Both sides include the "@"; a name without one is taken to
                // be of the stored domain.
                if (!_configuration.UseFullDomainUsername)
                    if (string.IsNullOrEmpty(BackendUrl) || username.Contains("@") && !username.Substring(username.LastIndexOf('@')).Equals(Domain))
                    {
                        // Discovery here keeps the BackendUrl and Domain it finds, so the token is
                        // asked of that backend.
                        var backResult = await GetBackendDetailsAsync(username, true);
                        if (backResult.HasError)
                        {
                            return new ApiResponse<Token>(null, new ApiError(404, "Backend URL not found"));
                        }
                    }

                // The token endpoint sits at "token" under whichever backend is current after the
                // discovery step.
                var apiRequestPlain = new ApiRequestPlain(BackendUrl, $"token");

                apiRequestPlain.AddPlain("grant_type", "password");
                apiRequestPlain.AddPlain("password", password);
                apiRequestPlain.AddPlain("username", _configuration.UseFullDomainUsername ? username : username.Split('@')[0]);
                var result = await client.PostPlainResponse<Token>(apiRequestPlain, AccessToken);

                if (!result.HasError)
                {
                    // Later calls such as GetEmployee and RegisterUser send this token. Push
                    // registration happens only on success.
                    AccessToken = result?.Result?.AccessToken;

                    var notificationService = DependencyService.Get<IPushNotifications>();
                    notificationService?.Register();
                }

                return result;
            } , null,false);
        }

        /// <summary>
        /// Asks the backend to send a one-time code to the owner of this email, as a GET with no
        /// access token.
        /// </summary>
        public async Task<ApiResponse<ResultModel<object>>> OtpSignAsync(string email)
        {
            var client = new ApiClient.ApiClient();
            var apiPara = new ApiParameters(BackendUrl, "api/v2/otp/sendToEmailOwner");

            apiPara.Headers.Add("Accept-Encoding", "gzip, deflate");

            apiPara.AddParameter("email", email);
            return await client.GetResponse<ResultModel<object>>(apiPara, "", System.Net.Http.HttpMethod.Get);
        }

        /// <summary>
        /// Checks a one-time code against an email with a GET and no access token; the result wraps
        /// the matching employee. When codes go by phone, the verification page passes the mobile
        /// number in the email parameter.
        /// </summary>
        public async Task<ApiResponse<ResultModel<Employee>>> VerifyTokenAsync(string code, string email)
        {
            var client = new ApiClient.ApiClient();
            var apiPara = new ApiParameters(BackendUrl, "api/v2/otp/VerifyToEmailOwner");

            apiPara.Headers.Add("Accept-Encoding", "gzip, deflate");

            apiPara.AddParameter("email", email);
            apiPara.AddParameter("otp", code);
            return await client.GetResponse<ResultModel<Employee>>(apiPara, "", System.Net.Http.HttpMethod.Get);
        }

        /// <summary>
        /// Posts the sign-up data to the current backend with the current access token, inside
        /// ExecuteRemote.
        /// </summary>
        public async Task<ApiResponse<string>> RegisterUser(RegisterModel registerModel)
        {
            return await ExecuteRemote(async () =>
            {
                var client = new ApiClient.ApiClient();

                var apiRequestBody = new ApiRequestBody<RegisterModel>(BackendUrl, $"api/otpAuth/Register", registerModel);

                apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");

                return await client.PostResponse<RegisterModel, string>(apiRequestBody, AccessToken, System.Net.Http.HttpMethod.Post);
            }, null,false);
        }

        /// <summary>
        /// Creates or updates the profile on the backend. With no token in SheshaSettings it posts
        /// a new profile, then fetches a mobile token for the returned username and instance id.
        /// With a token it sends a PUT instead. Any failed save returns null.
        /// </summary>
        public async Task<UserProfileModel> SaveUserProfileAsync(UserProfileModel userProfile)
        {
            return await ExecuteRemote(async () =>
            {
                UserProfileModel person;
                if (string.IsNullOrWhiteSpace(SheshaSettings.Token))
                {
                    var apiRequestBody =
                        new ApiRequestBody<UserProfileModel>(BackendUrl, $"api/UserProfileApi/postentity", userProfile);

                    apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");
                    // This branch runs only when SheshaSettings.Token is blank, so the request
                    // goes out with that blank token.
                    var response = await _client.PostResponse<UserProfileModel, UserProfileModel>(apiRequestBody, SheshaSettings.Token
                        , System.Net.Http.HttpMethod.Post);

                    if (!response.HasError)
                    {
                        person = response.Result;
                        // GetMobileTokenAsync stores the new access token on success. Its result
                        // does not change what this method returns.
                        await GetMobileTokenAsync(person.AppUsername, person.AppInstanceId);
                    }
                    else
                    {
                        return null;
                    }


                }
                else
                {
                    var apiRequestBody =
                        new ApiRequestBody<UserProfileModel>(BackendUrl, $"api/UserProfileApi/putentity", userProfile);

                    apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");

                    var response = await _client.PostResponse<UserProfileModel, UserProfileModel>(apiRequestBody, SheshaSettings.Token
                        , System.Net.Http.HttpMethod.Put);

                    if (!response.HasError)
                    {
                        person = response.Result;
                    }
                    else
                    {
                        return null;
                    }
                }
                return person;
            }, userProfile,false);
        }


        public IObservable<List<Town>> GetTownsAsync()
        {
            // Akavache's GetAndFetchLatest first emits the towns cached under "towns", if any. It
            // then fetches online, caches the fresh list and emits it, so a subscriber can receive
            // two lists.
            return BlobCacheProvider.SheshaBlobCache.GetAndFetchLatest("towns", GetOnlineTownsAsync);
        }



        /// <summary>
        /// Fetches all towns through the shared client with the current access token.
        /// </summary>
        public async Task<List<Town>> GetOnlineTownsAsync()
        {
            var apiRequest = new ApiParameters(BackendUrl, "api/townapi/getall");
            apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
            var result = await _client.GetResponse<List<Town>>(apiRequest, AccessToken);

            if (!result.HasError)
            {
                return result.Result;
            }
            // A failed request throws, so the cached towns stay and the subscriber hears of the
            // error.
            throw new Exception(result.Error.ReasonPhrase);
        }
        /// <summary>
        /// Exchanges a username and app instance id for an access token, sent as a GET with no
        /// token. On success the raw string body becomes AccessToken.
        /// </summary>
        public async Task<ApiResponse<string>> GetMobileTokenAsync(string username, string AppInstanceId)
        {


            var client = new ApiClient.ApiClient();
            var apiRequest = new ApiParameters(BackendUrl, $"api/otpAuth/GetMobileToken");
            apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");
            apiRequest.AddParameter("username", username);
            apiRequest.AddParameter("AppInstanceId", AppInstanceId);
            var result = await client.GetResponse<string>(apiRequest, "", System.Net.Http.HttpMethod.Get);

            if (!result.HasError)
            {
                AccessToken = result?.Result;

                var notificationService = DependencyService.Get<IPushNotifications>();
                // A missing platform service is skipped, as after the password grant.
                notificationService?.Register();
            }
            return result;

        }

        /// <summary>
        /// The employee's Password and ConfirmPassword become the new and repeated password in the
        /// body, which is posted with the current access token.
        /// </summary>
        public async Task<ApiResponse<ResultModel>> ChangePassword(Employee employee)
        {
            return await ExecuteRemote(async () =>
            {

                var changePasswordModel = new ChangePasswordModel();
                changePasswordModel.NewPassword = employee.Password;
                changePasswordModel.RepeatPassword = employee.ConfirmPassword;
                var client = new ApiClient.ApiClient();



                var apiRequestBody = new ApiRequestBody<ChangePasswordModel>(BackendUrl, $"api/Account/ChangePassword", changePasswordModel);
                apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");
                return await client.PostResponse<ChangePasswordModel, ResultModel>(apiRequestBody, AccessToken);
            }, null, false);

        }

        /// <summary>
        /// Posts the email of a user who forgot the password. Sent without a token.
        /// </summary>
        public async Task<ApiResponse<ResultModel>> ForgotPassword(ForgotPasswordModel forgotPasswordModel)
        {
            return await ExecuteRemote(async () =>
            {
                var client = new ApiClient.ApiClient();
                var apiRequestBody = new ApiRequestBody<ForgotPasswordModel>(BackendUrl, $"api/Account/ForgotPassword", forgotPasswordModel);
                apiRequestBody.AddHeader("Accept-Encoding", "gzip, deflate");
                return await client.PostResponse<ForgotPasswordModel, ResultModel>(apiRequestBody, "");
            }, null, false);
        }

		/// <summary>
		/// Uploads raw image bytes with the shared client. The URL comes from
		/// SheshaSettings.BackendUrl with trailing "/" trimmed, not from this service's BackendUrl,
		/// and the request body value is an empty string.
		/// </summary>
		public async Task<StoredFileResult> SaveProfilePic(byte[] imageBytes)
        {
            return await ExecuteRemote(async () =>
            {
                var apiRequestBody =
                      new ApiRequestBody<string>(
                          SheshaSettings.BackendUrl.TrimEnd('/'), $"api/fileapi/smartserviceUploadprofilePic", string.Empty);

                return await _client.Upload(apiRequestBody, imageBytes);
            }, null, false);
        }


    }
}
