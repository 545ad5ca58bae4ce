/*
 * Pairs a result with an optional error; HasError is true exactly when Error is non-null, and
 * ApiClient then leaves Result at default.
 */
namespace MelriTix.Core.ApiClient
{
    public class ApiResponse<T> : IApiResponse
    {
        public ApiResponse(T result, ApiError error)
        {
            Result = result;
            Error = error;
        }
        public T Result { get;  }
        public bool HasError => Error != null;
        public ApiError Error { get; }
    }
}
