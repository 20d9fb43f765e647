/*
 * Declares a single parameterless Register call for OS interfaces.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IRegisterOSInterfaces
    {
        void Register();
    }
}
