/*
 * Travel mode choice for directions; zero, the default, is Driving.
 */
namespace MelriTix.Core.Services.Location.Google
{
    public enum GmsDirectionTravelMode
		{
			Driving,
			Walking,
			Bicycling
		}
}
