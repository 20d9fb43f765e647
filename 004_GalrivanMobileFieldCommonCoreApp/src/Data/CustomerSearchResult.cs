/*
 * Holds one search hit as a route, customer and meter triple, set by the three-argument
 * constructor or filled in later through the settable properties.
 */
using Galrivan.Mobile.Common.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    public class CustomerSearchResult
    {
        public CustomerSearchResult()
        {
            // Intentionally left blank
        }
        public CustomerSearchResult(Route r, Customer c, Meter m)
        {
            Route = r;
            Customer = c;
            Meter = m;
        }
        public Route Route { get; set; }
        public Customer Customer { get; set; }
        public Meter Meter { get; set; }
    }
}
