// Stand-in for Xamarin.Forms.Maps' Distance: a length on the map.
namespace Xamarin.Forms.Maps
{
    public struct Distance
    {
        private const double MetersPerMile = 1609.344;

        private Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }
        public double Kilometers => Meters / 1000.0;

        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000.0);
        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
    }
}
