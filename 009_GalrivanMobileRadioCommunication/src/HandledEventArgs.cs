/*
 * Event arguments with a payload and a Handled flag that starts false and can be set by a handler.
 */
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
    public class HandledEventArgs<T> : EventArgs<T>
    {
        public HandledEventArgs(T data)
            :base(data)
        {
            Handled = false;
        }

        public bool Handled { get; set; }
    }
}
