/*
 * Event data holding one Position, set only by the constructor; null is stored as given.
 */
using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation
{
    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position p)
        {
            Position = p;
        }

        public Position Position { get; }
    }
}
