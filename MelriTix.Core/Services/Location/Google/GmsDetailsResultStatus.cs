/*
 * Status values for a place-details result; Ok is zero, the default.
 */
namespace MelriTix.Core.Services.Location.Google
{
    public enum GmsDetailsResultStatus
		{
			Ok,
			UnknownError,
			ZeroResults,
			OverQueryLimit,
			RequestDenied,
			InvalidRequest,
			NotFound,
			UnknownStatus
		}
}
