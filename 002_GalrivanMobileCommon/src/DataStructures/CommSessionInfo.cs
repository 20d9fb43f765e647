/*
 * Mutable value type carrying a route ID, a filter name, split begin and end strings and an
 * integer split value; copied on assignment.
 */
namespace Galrivan.Mobile.Common.DataStructures
{
    public struct CommSessionInfo
    {
        public string RouteID { get; set; }
        public string FilterName { get; set; }
        public string SplitBegin { get; set; }
        public string SplitEnd { get; set; }
        public int SplitValue { get; set; }
    }
}
