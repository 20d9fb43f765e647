/*
 * Abstract base for one interval reading tied to the response that holds it. The constructor fixes
 * the parent, raw interval, index and read time, and none of them can change afterward.
 */
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    public abstract class IntervalRead
    {
        public IntervalRead(IIntervalResponse parent, int rawInterval, int index, DateTime readDateTime)
        {
            Parent = parent;
            RawInterval = rawInterval;
            Index = index;
            ReadDateTime = readDateTime;
        }

        public IIntervalResponse Parent { get; private set; }
        public int Index { get; private set; }
        public int RawInterval { get; private set; }
        public DateTime ReadDateTime { get; private set; }

        /// <summary>
        /// Subclasses decode these values, and each nullable member can report its reading as
        /// absent.
        /// </summary>
        public abstract uint? RawRead { get; }
        public abstract uint? Read { get; }
        public abstract int? Consumption { get; }
        public abstract int? PulseCount { get; }
        public abstract bool TimeChangedDuringInterval { get; }
        public abstract IntervalStatus IntervalStatus { get; }
    }
}
