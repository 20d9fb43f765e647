// Stand-in for Xamarin.Forms.Maps' Distance: a length kept in metres.
namespace Xamarin.Forms.Maps
{
    public struct Distance
    {
        private const double MetersPerMile = 1609.344;

        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Miles => Meters / MetersPerMile;

        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
    }
}
