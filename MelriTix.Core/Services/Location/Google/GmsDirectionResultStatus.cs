/*
 * Status values for a directions result; an unset value reads as Ok.
 */
namespace MelriTix.Core.Services.Location.Google
{
    public enum GmsDirectionResultStatus
		{
			Ok,
			NotFound,
			ZeroResults,
			MaxWaypointsExceeded,
			InvalidRequest,
			OverQueryLimit,
			RequestDenied,
			UnknownError
		}
}
