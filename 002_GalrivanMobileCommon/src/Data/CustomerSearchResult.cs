/*
 * Bundles the route, customer and meter found by a search; the empty constructor leaves all three
 * null.
 */
namespace Galrivan.Mobile.Common.Data
{
	public class CustomerSearchResult
	{
		public CustomerSearchResult()
		{

		}
		public CustomerSearchResult(Route r, Customer c, Meter m)
		{
			this.Route = r;
			this.Customer = c;
			this.Meter = m;
		}
		public Route Route { get; set; }
		public Customer Customer { get; set; }
		public Meter Meter { get; set; }
	}
}
