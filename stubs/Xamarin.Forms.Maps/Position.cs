// Stand-in for Xamarin.Forms.Maps' Position: a latitude/longitude pair in degrees.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// Two positions are equal only when both clamped coordinates match exactly; the hash mixes
    /// both of them.
    /// </summary>
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            // Latitude is clamped to the poles; longitude is kept within -180..180.
            Latitude = System.Math.Min(System.Math.Max(latitude, -90.0), 90.0);
            Longitude = System.Math.Min(System.Math.Max(longitude, -180.0), 180.0);
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override bool Equals(object obj)
        {
            return obj is Position other && Latitude == other.Latitude && Longitude == other.Longitude;
        }

        public override int GetHashCode()
        {
            return Latitude.GetHashCode() * 397 ^ Longitude.GetHashCode();
        }

        public static bool operator ==(Position left, Position right) => left.Equals(right);

        public static bool operator !=(Position left, Position right) => !left.Equals(right);
    }
}
