/*
 * Value type holding three string identifiers: display ID, file ID and ID.
 */
namespace Galrivan.Mobile.Common.DataStructures
{
    public struct RouteBaseInfo
    {
        public string DisplayId { get; set; }
        public string FileId { get; set; }
        public string Id { get; set; }
    }
}
