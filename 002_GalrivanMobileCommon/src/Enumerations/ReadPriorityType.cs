/*
 * Read priority, from Normal (0, the default) through PassBy, Must and Force.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ReadPriorityType
    {
        Normal,
        PassBy,
        Must,
        Force
    }
}
