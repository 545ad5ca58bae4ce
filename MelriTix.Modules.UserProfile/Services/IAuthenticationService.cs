/*
 * Declares the user module's authentication and profile calls: token retrieval, backend details by
 * username, OTP sign-in and verification, registration, password changes and profile saving. Most
 * calls return ApiResponse wrappers, while the current user, saved profile and stored picture come
 * back directly.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Enum;
using MelriTix.Core.Models;
using MelriTix.Modules.UserProfile.Models;

namespace MelriTix.Modules.UserProfile.Services
{
    public interface IAuthenticationService
    {
        Task<ApiResponse<Token>> GetTokenAsync(string username, string password);
        Task<ApiResponse<BackendDetails>> GetBackendDetailsAsync(string username, bool isNeedSaveBackendUrl = true);
        Task<ApiResponse<Employee>> GetEmployee(long id = 0);
        Task<Employee> GetCurrentUserAsync();
        Task<ApiResponse<ResultModel<object>>> OtpSignAsync(string mobileNumber);
        Task<ApiResponse<ResultModel<Employee>>> VerifyTokenAsync(string code, string mobileNumber);
        Task<ApiResponse<string>> RegisterUser(RegisterModel registerModel);
        Task<ApiResponse<ResultModel>> ChangePassword(Employee employee);
        Task<ApiResponse<ResultModel>> ForgotPassword(ForgotPasswordModel forgotPasswordModel);
        Task<Core.Models.UserProfile> SaveUserProfileAsync(Core.Models.UserProfile userProfile);
        /// <summary>
        /// Towns arrive as an observable stream rather than a single Task result.
        /// </summary>
        IObservable<List<Models.Town>> GetTownsAsync();
        Task<StoredFileResult> SaveProfilePic(byte[] imageBytes);
    }
}
