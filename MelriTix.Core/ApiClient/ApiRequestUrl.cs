using System.Collections.Generic;
using System.Net.Http;

namespace MelriTix.Core.ApiClient
{
    /// <summary>
    /// What the requests share: the URL of a method under the backend URL, and their headers.
    /// </summary>
    internal static class ApiRequestUrl
    {
        /// <summary>
        /// Joins with one slash whether or not the backend URL ends with one.
        /// </summary>
        public static string Combine(string backendUrl, string methodName)
        {
            return backendUrl.TrimEnd('/') + "/" + methodName.TrimStart('/');
        }

        public static void AddHeaders(HttpRequestMessage message, Dictionary<string, string> headers)
        {
            foreach (var header in headers)
            {
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
        }
    }
}
