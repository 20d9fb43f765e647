/*
 * Value kinds Boolean 0, Integer 1, String 2 and Float 3, numbered implicitly.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum DataCollectorParameterType
    {
        Boolean = 0,
        Integer,
        String,
        Float
    }
}
