/*
 * Holds three static string values that name wand read processing errors.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Wand
{
    public static class WandReadProcessingError
    {
        public static string Timeout = "timeout";
        public static string Unknown = "unkown";
        public static string Exception = "exception";
    }
}
