/*
 * Pairs a description string with a meter id string.
 */
namespace Galrivan.Mobile.Common.Data
{
    public class PhotoGridViewNavigationParam
    
    {
        public string Description { get; set; }
        public string MeterId { get; set; }
    }
}
