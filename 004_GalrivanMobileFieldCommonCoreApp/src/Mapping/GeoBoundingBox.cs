using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Mapping
{
    /// <summary>
    /// Geo bounding box.
    /// </summary>
    public class GeoBoundingBox
    {
        /// <summary>
        /// CornerA is the shared corner; CornerB and CornerD are the ends of its two edges.
        /// </summary>
        public GeoBoundingBox(Position cornerA, Position cornerB, Position cornerD)
        {
            CornerA = cornerA;
            CornerB = cornerB;
            CornerD = cornerD;
        }

        public Position CornerA { get; }


        public Position CornerB { get; }


        public Position CornerD { get; }

        /// <summary>
        /// Checks if the bounding box contains a certain position
        /// </summary>
        /// <returns><c>true</c>, if the position is contained by the bounding box, <c>false</c> otherwise.</returns>
        public bool Contains(Position pos)
        {
            // Edge vectors from A, taken as (longitude, latitude) pairs.
            double aux1 = CornerB.Longitude - CornerA.Longitude;
            double aux2 = CornerB.Latitude - CornerA.Latitude;

            double aux3 = CornerD.Longitude - CornerA.Longitude;
            double aux4 = CornerD.Latitude - CornerA.Latitude;

            double dotProducts0 = (pos.Longitude - CornerA.Longitude) * (aux1) + (pos.Latitude - CornerA.Latitude) * (aux2);
            // A negative dot product means the position lies behind A along edge AB.
            if (dotProducts0 < 0 || dotProducts0 > aux1 * aux1 + aux2 * aux2)
                return false;

            double dotProducts1 = (pos.Longitude - CornerA.Longitude) * (aux3) + (pos.Latitude - CornerA.Latitude) * (aux4);
            if (dotProducts1 < 0 || dotProducts1 > aux3 * aux3 + aux4 * aux4)
                return false;

            // Both projections lie within their edges, so the position is
            // inside.
            return true;
        }
    }
}
