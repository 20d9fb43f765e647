/*
 * Kinds of scheduled read date validation: none (0), exact, expired, future.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ScheduledReadDateValidationType
    {
        None,
        Exact ,
        Expired ,
        Future 
    }
}
