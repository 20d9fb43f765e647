/*
 * Route ID contract, with an extended form that adds two meter session IDs.
 */
namespace Galrivan.Mobile.Common.Interfaces
{
    public interface IRouteTable
    {
        string RouteId { get; set; }
    }

    public interface IRouteTableExtended : IRouteTable
    {
        string MeterSessionId { get; set; }
        string MeterSessionAdvAMRId { get; set; }
    }
}
