using Xamarin.Essentials;
using Xamarin.Forms.Maps;

namespace MelriTix.Core.Services.Location
{
    public static class PositionExtensions
    {
        /// <summary>
        /// Distance in kilometres between two map positions.
        /// </summary>
        public static double DistanceTo(this Position from, Position to)
        {
            return new Xamarin.Essentials.Location(from.Latitude, from.Longitude)
                .CalculateDistance(to.Latitude, to.Longitude, DistanceUnits.Kilometers);
        }
    }
}
