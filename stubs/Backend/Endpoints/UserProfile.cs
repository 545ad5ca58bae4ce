// The backend stand-in, user profile part (011 AuthenticationService): sign-in (/token), backend
// discovery, employee details, one-time codes, registration, the app profile and its mobile token,
// towns, password change and reset, and the profile picture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.WebUtilities;

namespace RenvaNo.Backend.Endpoints
{
    public static class UserProfileEndpoints
    {
        /// <summary>How long an issued one-time code can be verified.</summary>
        private static readonly TimeSpan OtpLifetime = TimeSpan.FromMinutes(10);

        public sealed class Town
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public long ParentId { get; set; }
        }

        public sealed class BackendDetails
        {
            public string Domain { get; set; }
            public int ApplicationId { get; set; }
            public string BackendUrl { get; set; }
            public string LogoUrl { get; set; }
            public string Color1 { get; set; }
            public string Color2 { get; set; }
            public string Color3 { get; set; }
        }

        public sealed class RegisterModel
        {
            public string UserName { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string CellPhone { get; set; }
            public string CompanyName { get; set; }
            public string Position { get; set; }
            public string Password { get; set; }
            public string ConfirmPassword { get; set; }
        }

        public sealed class ChangePasswordModel
        {
            public string NewPassword { get; set; }
            public string RepeatPassword { get; set; }
        }

        public sealed class ForgotPasswordModel
        {
            public string Email { get; set; }
        }

        /// <summary>Employee as the app reads it (Core.Models.Employee); Id and UserId are the user's id.</summary>
        public static object Employee(User u) => new
        {
            u.Id,
            UserId = u.Id,
            u.Firstname,
            u.Lastname,
            u.Email,
            u.Validated,
            u.ActiveRoleId,
            u.Roles,
            u.CompanyName,
            u.Position,
            u.ImageId,
            u.MobileNumber,
            CellPhone = u.MobileNumber,
            u.TargetingFlag,
            u.InactiveFlag
        };

        /// <summary>The profile as the app last sent it, with the user's own fields and ids.</summary>
        private static JsonObject Profile(User u)
        {
            var profile = u.Profile == null ? new JsonObject() : (JsonObject)u.Profile.DeepClone();
            profile["Id"] = u.Id;
            profile["Firstname"] = u.Firstname;
            profile["Lastname"] = u.Lastname;
            profile["Email"] = u.Email;
            profile["MobileNumber"] = u.MobileNumber;
            profile["AppUsername"] = u.AppUsername;
            profile["AppInstanceId"] = u.AppInstanceId;
            profile["UserName"] = u.UserName;
            return profile;
        }

        /// <summary>Takes the posted profile into the user; property names are matched without case.</summary>
        private static void ApplyProfile(User u, JsonObject posted)
        {
            string Text(string name) =>
                posted.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value?.ToString();

            var kept = new JsonObject();
            foreach (var pair in posted)
            {
                if (new[] { "Id", "Firstname", "Lastname", "Email", "MobileNumber", "AppUsername", "AppInstanceId", "UserName" }
                    .Any(n => string.Equals(n, pair.Key, StringComparison.OrdinalIgnoreCase)))
                    continue;
                kept[pair.Key] = pair.Value?.DeepClone();
            }
            u.Profile = kept;
            u.Firstname = Text("Firstname") ?? u.Firstname;
            u.Lastname = Text("Lastname") ?? u.Lastname;
            if (!string.IsNullOrWhiteSpace(Text("Email"))) u.Email = Text("Email").Trim();
            if (!string.IsNullOrWhiteSpace(Text("MobileNumber"))) u.MobileNumber = Text("MobileNumber").Trim();
        }

        public static void Map(WebApplication app, Store store)
        {
            var towns = store.Section<List<Town>>("towns") ?? new List<Town>();
            var backends = store.Section<List<BackendDetails>>("backends") ?? new List<BackendDetails>();
            // One-time codes issued, by the e-mail address or mobile number they were sent to.
            var otps = new Dictionary<string, (string Code, long UserId, DateTime Expires)>(StringComparer.OrdinalIgnoreCase);
            // Codes verified by their user, by user id: each signs that user in once, in place of
            // the password, so an invited user can activate the account and set a password.
            var verified = new Dictionary<long, (string Code, DateTime Expires)>();

            // Password grant: form grant_type=password, username, password (a JSON body with the
            // same names is read too); a code the user verified stands in for the password once.
            app.MapPost("/token", async (HttpContext context) =>
            {
                string body;
                using (var reader = new StreamReader(context.Request.Body))
                    body = await reader.ReadToEndAsync();
                Dictionary<string, string> form;
                try
                {
                    form = (context.Request.ContentType ?? "").Contains("json")
                        ? JsonNode.Parse(body).AsObject().ToDictionary(p => p.Key, p => p.Value?.ToString(), StringComparer.OrdinalIgnoreCase)
                        : QueryHelpers.ParseQuery(body).ToDictionary(p => p.Key, p => p.Value.ToString(), StringComparer.OrdinalIgnoreCase);
                }
                catch (Exception e) when (e is JsonException || e is InvalidOperationException)
                {
                    return Results.Json(new { error = "invalid_request" }, Store.Json, statusCode: 400);
                }
                string Field(string name) => form.TryGetValue(name, out var value) ? value : null;
                if (Field("grant_type") != "password")
                    return Results.Json(new { error = "unsupported_grant_type" }, Store.Json, statusCode: 400);
                User user;
                bool byCode;
                lock (store.Lock)
                {
                    user = store.FindLogin(Field("username"));
                    byCode = user != null && verified.TryGetValue(user.Id, out var v) && v.Code == Field("password") && v.Expires >= DateTime.UtcNow;
                    if (byCode) verified.Remove(user.Id);
                }
                if (user == null || user.InactiveFlag || !byCode && (string.IsNullOrEmpty(user.Password) || user.Password != Field("password")))
                    return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, Store.Json, statusCode: 400);
                return Store.Ok(new Dictionary<string, object>
                {
                    ["access_token"] = store.IssueToken(user),
                    ["token_type"] = "bearer",
                    ["expires_in"] = (int)Store.TokenLifetime.TotalSeconds,
                    ["userName"] = user.UserName
                });
            });

            // Which backend serves a user name, by the domain after its '@'.
            app.MapGet("/api/backend/details", (HttpContext context) =>
            {
                var username = Store.Query(context, "username");
                if (username == null || !username.Contains('@'))
                    return Store.Error(400, "username must contain a domain");
                var domain = username.Substring(username.IndexOf('@'));
                var details = backends.FirstOrDefault(b => string.Equals(b.Domain, domain, StringComparison.OrdinalIgnoreCase));
                if (details == null)
                    return Store.Error(404, "No backend for " + domain);
                return Store.Ok(new { details.ApplicationId, details.BackendUrl, details.LogoUrl, details.Color1, details.Color2, details.Color3 });
            });

            // Sends a one-time code to the user with this e-mail address (or mobile number).
            app.MapGet("/api/v2/otp/sendToEmailOwner", (HttpContext context) =>
            {
                var address = Store.Query(context, "email");
                lock (store.Lock)
                {
                    var user = address == null ? null : store.Users.FirstOrDefault(u => !u.InactiveFlag &&
                        (string.Equals(u.Email, address, StringComparison.OrdinalIgnoreCase) || u.MobileNumber == address));
                    if (user == null)
                        return Store.Ok(new { meta = Store.Meta("500", "No user with this e-mail address or mobile number"), data = (object)null });
                    var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                    otps[address] = (code, user.Id, DateTime.UtcNow + OtpLifetime);
                    return Store.Ok(new { meta = Store.Meta("200", "A one-time code was sent to " + address), data = (object)null });
                }
            });

            // Checks the code sent to this address; a code is used once.
            app.MapGet("/api/v2/otp/VerifyToEmailOwner", (HttpContext context) =>
            {
                var address = Store.Query(context, "email") ?? "";
                var code = Store.Query(context, "otp") ?? "";
                lock (store.Lock)
                {
                    if (!otps.TryGetValue(address, out var issued) || issued.Expires < DateTime.UtcNow)
                        return Store.Ok(new { meta = Store.Meta("500", "No valid code was sent to this address; ask for a new one") });
                    if (issued.Code != code)
                        return Store.Ok(new { meta = Store.Meta("500", "The verification code is not correct") });
                    otps.Remove(address);
                    verified[issued.UserId] = (code, issued.Expires);
                    var user = store.FindUser(issued.UserId);
                    user.Validated = true;
                    return Store.Ok(new { meta = Store.Meta("200", "Verified"), data = Employee(user) });
                }
            });

            // Stand-in only: the code last issued to an address, for tests and scripted sessions.
            app.MapGet("/standin/otp", (HttpContext context) =>
            {
                var address = Store.Query(context, "email") ?? "";
                lock (store.Lock)
                    return otps.TryGetValue(address, out var issued) && issued.Expires >= DateTime.UtcNow
                        ? Store.Ok(new { email = address, otp = issued.Code })
                        : Store.Error(404, "No code issued to " + address);
            });

            // Registration: answers the new user name, or "User already exits" for a known e-mail.
            app.MapPost("/api/otpAuth/Register", async (HttpContext context) =>
            {
                var model = await Store.ReadBody<RegisterModel>(context);
                if (model == null || string.IsNullOrWhiteSpace(model.Email) || string.IsNullOrWhiteSpace(model.Password))
                    return Store.Error(400, "Email and Password are required");
                if (model.Password != model.ConfirmPassword)
                    return Store.Error(400, "The password and confirm password do not match");
                var userName = string.IsNullOrWhiteSpace(model.UserName) ? model.Email.Trim() : model.UserName.Trim();
                lock (store.Lock)
                {
                    if (store.FindLogin(model.Email) != null || store.FindLogin(userName) != null)
                        return Store.Ok("User already exits");
                    store.Users.Add(new User
                    {
                        Id = store.NextUserId(),
                        UserName = userName,
                        Password = model.Password,
                        Firstname = model.FirstName,
                        Lastname = model.LastName,
                        Email = model.Email.Trim(),
                        MobileNumber = model.CellPhone,
                        CompanyName = model.CompanyName,
                        Position = model.Position,
                        Validated = true,
                        Roles = new List<Role> { new Role { RoleName = "External User", RoleId = 2 } },
                        ActiveRoleId = 2
                    });
                    return Store.Ok(userName);
                }
            });

            // A new app profile (no token yet): the app then asks GetMobileToken with its ids.
            app.MapPost("/api/UserProfileApi/postentity", async (HttpContext context) =>
            {
                var posted = await Store.ReadBody<JsonObject>(context);
                string Text(string name) => posted?.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value?.ToString();
                var appUsername = Text("AppUsername");
                var appInstanceId = Text("AppInstanceId");
                if (string.IsNullOrWhiteSpace(appUsername) || string.IsNullOrWhiteSpace(appInstanceId))
                    return Store.Error(400, "AppUsername and AppInstanceId are required");
                lock (store.Lock)
                {
                    var user = store.Users.FirstOrDefault(u => u.AppUsername == appUsername);
                    if (user != null && user.AppInstanceId != appInstanceId)
                        return Store.Error(409, "This app user name belongs to another installation");
                    if (user == null)
                    {
                        user = new User { Id = store.NextUserId(), UserName = appUsername, AppUsername = appUsername, AppInstanceId = appInstanceId, Validated = true };
                        store.Users.Add(user);
                    }
                    ApplyProfile(user, posted);
                    return Store.Ok(Profile(user));
                }
            });

            // The token of an app profile, by its app user name and installation id (a JSON string).
            app.MapGet("/api/otpAuth/GetMobileToken", (HttpContext context) =>
            {
                var username = Store.Query(context, "username");
                var instance = Store.Query(context, "AppInstanceId");
                User user;
                lock (store.Lock)
                    user = store.Users.FirstOrDefault(u => u.AppUsername != null && u.AppUsername == username && u.AppInstanceId == instance && !u.InactiveFlag);
                return user == null ? Store.Error(401, "Unknown app user") : Store.Ok(store.IssueToken(user));
            });

            // Forgot password, posted by the forgot password page: answers for a known and an
            // unknown e-mail address.
            app.MapPost("/api/Account/ForgotPassword", async (HttpContext context) =>
            {
                var model = await Store.ReadBody<ForgotPasswordModel>(context);
                lock (store.Lock)
                {
                    var user = store.Users.FirstOrDefault(u => !u.InactiveFlag && string.Equals(u.Email, model?.Email?.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (user == null)
                        return Store.Ok(new { IsSuccess = false, Message = "No account uses this e-mail address" });
                    return Store.Ok(new { IsSuccess = true, Message = "A password reset link was sent to " + user.Email });
                }
            });

            var api = store.RequireToken(app.MapGroup(""));

            // Employee details: 0 is the signed-in user.
            api.MapGet("/api/Employee/Details/{id}", (HttpContext context, long id) =>
            {
                lock (store.Lock)
                {
                    var user = id == 0 ? Store.Me(context) : store.FindUser(id);
                    return user == null ? Store.Error(404, "No employee " + id) : Store.Ok(Employee(user));
                }
            });

            // Profile update of the signed-in user.
            api.MapPut("/api/UserProfileApi/putentity", async (HttpContext context) =>
            {
                var posted = await Store.ReadBody<JsonObject>(context);
                if (posted == null)
                    return Store.Error(400, "A profile is required");
                var me = Store.Me(context);
                var id = posted.FirstOrDefault(p => string.Equals(p.Key, "Id", StringComparison.OrdinalIgnoreCase)).Value;
                if (id != null && id.GetValueKind() == JsonValueKind.Number && id.GetValue<long>() != 0 && id.GetValue<long>() != me.Id)
                    return Store.Error(403, "A user can only update their own profile");
                lock (store.Lock)
                {
                    ApplyProfile(me, posted);
                    return Store.Ok(Profile(me));
                }
            });

            // Towns are read without a token too: the profile page picks a town before its first
            // save, and that save is what gives the app its token.
            app.MapGet("/api/townapi/getall", () => Store.Ok(towns));

            api.MapPost("/api/Account/ChangePassword", async (HttpContext context) =>
            {
                var model = await Store.ReadBody<ChangePasswordModel>(context);
                if (model == null || string.IsNullOrWhiteSpace(model.NewPassword))
                    return Store.Ok(new { IsSuccess = false, Message = "A new password is required" });
                if (model.NewPassword != model.RepeatPassword)
                    return Store.Ok(new { IsSuccess = false, Message = "The passwords do not match" });
                lock (store.Lock)
                {
                    var me = Store.Me(context);
                    me.Password = model.NewPassword;
                    me.Validated = true;
                }
                return Store.Ok(new { IsSuccess = true, Message = "Password changed" });
            });

            // Profile picture: multipart part "image"; becomes the user's ImageId.
            api.MapPost("/api/fileapi/smartserviceUploadprofilePic", async (HttpContext context) =>
            {
                var file = await FilesEndpoints.ReadUpload(context, store, "image");
                if (file == null)
                    return Store.Error(400, "A multipart part \"image\" is required");
                lock (store.Lock) Store.Me(context).ImageId = file.Id;
                return Store.Ok(new { FileId = file.Id, file.FileName });
            });

            IResult ProfilePic(HttpContext context)
            {
                var file = store.GetFile(Store.Me(context).ImageId);
                return Store.FileOr404(file, "No profile picture");
            }
            api.MapGet("/File/DownloadProfilePic", ProfilePic);
            api.MapGet("/api/FileApi/DownloadProfilePic", ProfilePic);
        }
    }
}
