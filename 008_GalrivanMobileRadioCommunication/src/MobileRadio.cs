/*
 * Abstract base for IMobileRadio implementations; the protected constructor leaves construction to
 * derived classes.
 */
using Galrivan.Mobile.Radio.Communication.Commands;
using Galrivan.Mobile.Radio.Communication.Endpoints;
using Galrivan.Mobile.Radio.Diagnostics;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication
{
    public abstract class MobileRadio : IMobileRadio
    {
        protected MobileRadio() { }
    }
}
