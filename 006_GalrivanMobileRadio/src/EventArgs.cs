/*
 * Event arguments carrying one value fixed at construction.
 */
using System;

namespace Galrivan.Mobile.Radio
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs (T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
