/*
 * Generic event arguments that carry one value, set by the constructor and read-only afterward.
 */
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
