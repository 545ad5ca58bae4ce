using System.Collections.Generic;
using System.Net.Http;

namespace MelriTix.Core.ApiClient
{
    /// <summary>
    /// A POST request carrying its values as an url-encoded form, as the token endpoint takes them.
    /// </summary>
    public class ApiRequestPlain : IApiRequest
    {
        private readonly List<KeyValuePair<string, string>> _values = new List<KeyValuePair<string, string>>();

        public ApiRequestPlain(string backendUrl, string methodName)
        {
            BackendUrl = backendUrl;
            MethodName = methodName;
        }

        public string MethodName { get; }
        public string BackendUrl { get; }

        public void AddPlain(string name, string value)
        {
            _values.Add(new KeyValuePair<string, string>(name, value));
        }

        public HttpRequestMessage GetHttpRequestMessage()
        {
            return new HttpRequestMessage(HttpMethod.Post, ApiRequestUrl.Combine(BackendUrl, MethodName))
            {
                Content = new FormUrlEncodedContent(_values)
            };
        }
    }
}
