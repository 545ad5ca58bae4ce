/*
 * Declares an API request that builds its own HttpRequestMessage, and a response that exposes an
 * ApiError.
 */
using System.Net.Http;

namespace MelriTix.Core.ApiClient
{
    public interface IApiRequest
    {
        string MethodName { get; }
        string BackendUrl { get; } 

        HttpRequestMessage GetHttpRequestMessage(); 
    } 

    public interface IApiResponse
    {
        ApiError Error { get;  }
    }

}
