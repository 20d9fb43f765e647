using GalaSoft.MvvmLight;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Base class for observable models defined in this assembly. 
    /// </summary>
    public class EntityBase : ObservableObject
    {

    }
}
