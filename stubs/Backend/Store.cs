// The backend stand-in: the program's state, loaded from the seed file data.json and kept in
// memory (users, issued tokens, stored files), and the helpers every endpoint file uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace RenvaNo.Backend
{
    /// <summary>An organisation role of a user, as the app's Employee.Roles holds it.</summary>
    public sealed class Role
    {
        public string RoleName { get; set; }
        public long? RoleId { get; set; }
    }

    /// <summary>
    /// A user of the backend: a login (user name and password), the employee details, and the app
    /// profile (AppUsername, AppInstanceId and the rest of what the app posts to UserProfileApi).
    /// </summary>
    public sealed class User
    {
        public long Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Email { get; set; }
        public string MobileNumber { get; set; }
        public string CompanyName { get; set; }
        public string Position { get; set; }
        public string Location { get; set; }
        public long ImageId { get; set; }
        public bool Validated { get; set; }
        public bool InactiveFlag { get; set; }
        public long ActiveRoleId { get; set; }
        public List<Role> Roles { get; set; } = new List<Role>();
        public long? TargetingFlag { get; set; }
        public List<long> Connections { get; set; } = new List<long>();
        public string AppUsername { get; set; }
        public string AppInstanceId { get; set; }
        /// <summary>The profile fields as the app last sent them (UserProfileApi).</summary>
        public JsonObject Profile { get; set; }

        public string FullName => ((Firstname ?? "") + " " + (Lastname ?? "")).Trim();
    }

    /// <summary>A file kept by the backend: seeded from files/ or uploaded.</summary>
    public sealed class StoredFile
    {
        public long Id { get; set; }
        public string FileName { get; set; }
        public string Path { get; set; }
        public string ContentType { get; set; }
        [JsonIgnore] public byte[] Bytes { get; set; }
        [JsonIgnore] public long? OwnerUserId { get; set; }
    }

    /// <summary>
    /// In-memory state of one running backend. Every read and change of shared lists happens under
    /// <see cref="Lock"/>; nothing is written back to the seed file.
    /// </summary>
    public sealed class Store
    {
        private readonly Dictionary<string, (long UserId, DateTime Expires)> _tokens = new Dictionary<string, (long, DateTime)>();
        private readonly Dictionary<long, StoredFile> _files = new Dictionary<long, StoredFile>();

        /// <summary>How long an issued token is accepted.</summary>
        public static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(24);

        /// <summary>JSON as the app reads it: property names as in the app's models, nulls left out.</summary>
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public object Lock { get; } = new object();
        public JsonObject Seed { get; }
        /// <summary>When this backend started (local time); seeded times are relative to it.</summary>
        public DateTime Started { get; }
        public List<User> Users { get; }

        private Store(JsonObject seed, string folder)
        {
            Seed = seed;
            Started = Now;
            Users = Section<List<User>>("users") ?? new List<User>();
            foreach (var file in Section<List<StoredFile>>("files") ?? new List<StoredFile>())
            {
                file.Bytes = File.ReadAllBytes(System.IO.Path.Combine(folder, "files", file.Path ?? file.FileName));
                file.ContentType = file.ContentType ?? ContentTypeOf(file.FileName);
                _files[file.Id] = file;
            }
        }

        /// <summary>Reads the seed file; its files/ folder sits beside it.</summary>
        public static Store Load(string dataFile)
        {
            var seed = JsonNode.Parse(File.ReadAllText(dataFile), null,
                new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).AsObject();
            return new Store(seed, System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(dataFile)));
        }

        /// <summary>A fresh copy of one section of the seed, or default when the seed lacks it.</summary>
        public T Section<T>(string name)
        {
            var node = Seed[name];
            return node == null ? default : node.Deserialize<T>(Json);
        }

        /// <summary>Local time now, to the second, without a zone (as the app shows times).</summary>
        public static DateTime Now
        {
            get
            {
                var now = DateTime.Now;
                return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Unspecified);
            }
        }

        /// <summary>A seeded time given as hours before the backend started.</summary>
        public DateTime HoursAgo(double hours) => Started.AddHours(-hours);

        #region Users and tokens

        public User FindUser(long id) => Users.FirstOrDefault(u => u.Id == id);

        /// <summary>The user whose login name or e-mail is this (case ignored).</summary>
        public User FindLogin(string name) =>
            string.IsNullOrWhiteSpace(name) ? null : Users.FirstOrDefault(u =>
                string.Equals(u.UserName, name.Trim(), StringComparison.OrdinalIgnoreCase) ||
                string.Equals(u.Email, name.Trim(), StringComparison.OrdinalIgnoreCase));

        public long NextUserId() => Users.Count == 0 ? 1 : Users.Max(u => u.Id) + 1;

        /// <summary>Issues a new bearer token for the user.</summary>
        public string IssueToken(User user)
        {
            var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            lock (Lock) _tokens[token] = (user.Id, DateTime.UtcNow + TokenLifetime);
            return token;
        }

        /// <summary>The token the request carries: "Authorization: Bearer …", else ?access_token=.</summary>
        public static string TokenOf(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                return header.Substring(7).Trim();
            var query = request.Query["access_token"].ToString();
            return string.IsNullOrEmpty(query) ? null : query;
        }

        /// <summary>The active user the request's token was issued to, or null.</summary>
        public User UserOf(HttpContext context)
        {
            var token = TokenOf(context.Request);
            if (string.IsNullOrEmpty(token)) return null;
            lock (Lock)
            {
                if (!_tokens.TryGetValue(token, out var entry)) return null;
                if (entry.Expires < DateTime.UtcNow)
                {
                    _tokens.Remove(token);
                    return null;
                }
                var user = FindUser(entry.UserId);
                return user == null || user.InactiveFlag ? null : user;
            }
        }

        #endregion

        #region Files

        public StoredFile GetFile(long id)
        {
            lock (Lock) return _files.TryGetValue(id, out var file) ? file : null;
        }

        /// <summary>Keeps the bytes as a new file and returns it with its new id.</summary>
        public StoredFile AddFile(string fileName, byte[] bytes, long? ownerUserId, string contentType = null)
        {
            lock (Lock)
            {
                var file = new StoredFile
                {
                    Id = _files.Count == 0 ? 1 : _files.Keys.Max() + 1,
                    FileName = fileName,
                    ContentType = contentType ?? ContentTypeOf(fileName),
                    Bytes = bytes,
                    OwnerUserId = ownerUserId
                };
                _files[file.Id] = file;
                return file;
            }
        }

        public static string ContentTypeOf(string fileName)
        {
            switch (System.IO.Path.GetExtension(fileName ?? "").ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".gif": return "image/gif";
                case ".pdf": return "application/pdf";
                case ".txt": return "text/plain";
                case ".mp4": return "video/mp4";
                case ".mp3": return "audio/mpeg";
                default: return "application/octet-stream";
            }
        }

        #endregion

        #region Request and response helpers

        /// <summary>"http://host[:port]" as the request named it, for URLs handed back to the app.</summary>
        public static string BaseUrl(HttpRequest request) => $"{request.Scheme}://{request.Host}";

        /// <summary>URL of a stored file as an image source (fileApi/get), or null for no file.</summary>
        public static string FileUrl(HttpRequest request, long? fileId) =>
            fileId.HasValue && fileId.Value > 0 ? $"{BaseUrl(request)}/api/fileApi/get/{fileId}" : null;

        /// <summary>URL of a stored file as a download (StoredFile/Download), or null for no file.</summary>
        public static string DownloadUrl(HttpRequest request, long? fileId) =>
            fileId.HasValue && fileId.Value > 0 ? $"{BaseUrl(request)}/StoredFile/Download/{fileId}" : null;

        public static IResult Ok(object value) => Results.Json(value, Json);

        public static IResult Error(int status, string message) =>
            Results.Json(new { Message = message }, Json, statusCode: status);

        /// <summary>The 401 answer to a request without a valid token.</summary>
        public static IResult Denied() => Error(401, "Authorization has been denied for this request.");

        /// <summary>The stored file as a download, or a 404 with this message when there is none.</summary>
        public static IResult FileOr404(StoredFile file, string message) =>
            file == null ? Error(404, message) : Results.File(file.Bytes, file.ContentType, file.FileName);

        /// <summary>The "meta" block of the v2 API's answers.</summary>
        public static object Meta(string code, string message) => new { Code = code, Message = message };

        /// <summary>True when any of the texts holds the term (case ignored); null texts hold nothing.</summary>
        public static bool Holds(string term, params string[] texts) =>
            texts.Any(text => text != null && text.Contains(term, StringComparison.OrdinalIgnoreCase));

        /// <summary>The JSON body as T, whatever content type was sent; null when it does not parse.</summary>
        public static async Task<T> ReadBody<T>(HttpContext context) where T : class
        {
            try
            {
                using (var reader = new StreamReader(context.Request.Body))
                {
                    var text = await reader.ReadToEndAsync();
                    return string.IsNullOrWhiteSpace(text) ? null : JsonSerializer.Deserialize<T>(text, Json);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>A query value (name compared without case), or null when absent or blank.</summary>
        public static string Query(HttpContext context, string name)
        {
            var value = context.Request.Query[name].ToString();
            return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }

        /// <summary>The signed-in user of a request that passed <see cref="RequireToken"/>.</summary>
        public static User Me(HttpContext context) => (User)context.Items["user"];

        /// <summary>Endpoints of the group answer 401 unless the request carries a valid token.</summary>
        public RouteGroupBuilder RequireToken(RouteGroupBuilder group)
        {
            group.AddEndpointFilter(async (invocation, next) =>
            {
                var user = UserOf(invocation.HttpContext);
                if (user == null)
                    return Denied();
                invocation.HttpContext.Items["user"] = user;
                return await next(invocation);
            });
            return group;
        }

        #endregion
    }
}
