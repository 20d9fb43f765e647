/*
 * Has no data and only an empty constructor, so just its type carries meaning.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class ApplicationResumedEvent 
    {
        public ApplicationResumedEvent()
        {
        }
    }
}
