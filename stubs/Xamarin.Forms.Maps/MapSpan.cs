// Stand-in for Xamarin.Forms.Maps' MapSpan: a region of the map, a centre with its extent in degrees.
using System;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A region: its centre and its height and width in degrees. The radius is half the smaller
    /// extent, in kilometres along the earth's surface (6371 km mean radius).
    /// </summary>
    public class MapSpan
    {
        private const double KilometersPerDegree = 6371.0 * Math.PI / 180.0;

        private readonly double _latitudeDegrees;
        private readonly double _longitudeDegrees;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            _latitudeDegrees = latitudeDegrees;
            _longitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }

        public Distance Radius
        {
            get
            {
                var widthKm = _longitudeDegrees * KilometersPerDegree * Math.Cos(Center.Latitude * Math.PI / 180.0);
                return Distance.FromKilometers(Math.Min(_latitudeDegrees * KilometersPerDegree, widthKm) / 2);
            }
        }

        /// <summary>The region around the centre reaching the given distance each way.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Kilometers / KilometersPerDegree;
            var longitudeDegrees = latitudeDegrees / Math.Cos(center.Latitude * Math.PI / 180.0);
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }

        public override bool Equals(object obj) =>
            obj is MapSpan other && Center == other.Center && _latitudeDegrees == other._latitudeDegrees && _longitudeDegrees == other._longitudeDegrees;

        public override int GetHashCode() => Center.GetHashCode() ^ _latitudeDegrees.GetHashCode() ^ (_longitudeDegrees.GetHashCode() * 397);
    }
}
