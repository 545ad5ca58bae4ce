/*
 * Describes a failed call: an HTTP status, or a negative code set by ApiClient, plus text.
 */
namespace MelriTix.Core.ApiClient
{
    public class ApiError
    {
        public ApiError(int statusCode, string reasonPhrase)
        {
            StatusCode = statusCode;
            ReasonPhrase = reasonPhrase;
        }

        public int StatusCode { get; }
        public string ReasonPhrase { get; }
    }
}
