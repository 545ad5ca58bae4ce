// Stand-in for Xamarin.Essentials' Location, LocationExtensions and DistanceUnits: distances
// between coordinates.
using System;

namespace Xamarin.Essentials
{
    public enum DistanceUnits
    {
        Kilometers
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public static class LocationExtensions
    {
        private const double EarthRadiusKilometers = 6371.0;

        /// <summary>Great-circle distance (haversine) from the location to the given coordinates.</summary>
        public static double CalculateDistance(this Location locationStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            double Radians(double degrees) => degrees * Math.PI / 180.0;
            var dLat = Radians(latitudeEnd - locationStart.Latitude);
            var dLon = Radians(longitudeEnd - locationStart.Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(Radians(locationStart.Latitude)) * Math.Cos(Radians(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return EarthRadiusKilometers * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
