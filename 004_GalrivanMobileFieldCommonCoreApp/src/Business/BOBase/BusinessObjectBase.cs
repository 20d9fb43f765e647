/*
 * An empty subclass of ModelBase that inherits its behavior unchanged.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Business.BOBase
{
    public class BusinessObjectBase : ModelBase
    {
    }
}
