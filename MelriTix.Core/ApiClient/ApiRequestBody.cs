using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace MelriTix.Core.ApiClient
{
    /// <summary>
    /// A POST request carrying the body as JSON.
    /// </summary>
    public class ApiRequestBody<T> : IApiRequest
    {
        private readonly T _body;

        public ApiRequestBody(string backendUrl, string methodName, T body)
        {
            BackendUrl = backendUrl;
            MethodName = methodName;
            _body = body;
        }

        public string MethodName { get; }
        public string BackendUrl { get; }

        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public void AddHeader(string name, string value)
        {
            Headers[name] = value;
        }

        public HttpRequestMessage GetHttpRequestMessage()
        {
            var message = new HttpRequestMessage(HttpMethod.Post, ApiRequestUrl.Combine(BackendUrl, MethodName))
            {
                Content = new StringContent(JsonConvert.SerializeObject(_body), Encoding.UTF8, "application/json")
            };
            ApiRequestUrl.AddHeaders(message, Headers);
            return message;
        }
    }
}
