/*
 * Declares a factory that returns an icon of type T for a given meter session state.
 */
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IMapIconFactory<T>
    {
        T GetMapIcon(MeterSessionState readStatus);
    }
}
