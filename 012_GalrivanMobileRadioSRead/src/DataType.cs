/*
 * Lists the type tags of meter data values, following the DLMS/COSEM data type codes 0-27, with no
 * members for 7, 8, 11 and 14, plus 255 for Other.
 */
namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents the data type of the CB Meter Data
    /// </summary>
    public enum DataType : int
    {
        NullData = 0,
        Array = 1,
        Structure = 2,
        Boolean = 3,
        BitString = 4,
        DoubleLong = 5,
        DoubleLongUnsigned = 6,
        OctetString = 9,
        VisibleString = 10,
        Utf8String = 12,
        Bcd = 13,
        Integer = 15,
        Long = 16,
        Unsigned = 17,
        LongUnsigned = 18,
        CompactArray = 19,
        Long64 = 20,
        Long64Unsigned = 21,
        Enum = 22,
        Float32 = 23,
        Float64 = 24,
        DateTime = 25,
        Date = 26,
        Time = 27,
        Other = 255
    }
}
