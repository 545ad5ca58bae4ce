using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace MelriTix.Core.ApiClient
{
    /// <summary>
    /// A GET request: the method name under the backend URL, with query parameters and headers.
    /// </summary>
    public class ApiParameters : IApiRequest
    {
        private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();

        public ApiParameters(string backendUrl, string methodName)
        {
            BackendUrl = backendUrl;
            MethodName = methodName;
        }

        public string MethodName { get; }
        public string BackendUrl { get; }

        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Adds a query parameter; a null value is sent empty.
        /// </summary>
        public void AddParameter(string name, object value)
        {
            _parameters.Add(new KeyValuePair<string, string>(name, value?.ToString() ?? string.Empty));
        }

        public void AddHeader(string name, string value)
        {
            Headers[name] = value;
        }

        public HttpRequestMessage GetHttpRequestMessage()
        {
            var url = ApiRequestUrl.Combine(BackendUrl, MethodName);
            if (_parameters.Count > 0)
            {
                var query = string.Join("&", _parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
                url += (url.Contains("?") ? "&" : "?") + query;
            }

            var message = new HttpRequestMessage(HttpMethod.Get, url);
            ApiRequestUrl.AddHeaders(message, Headers);
            return message;
        }
    }
}
