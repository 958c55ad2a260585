using System;

namespace DALRITRO.Framework
{
    /// <summary>
    /// A period of time from Start to End; the key of TimeSeriesAggregation's lookups, equal by value.
    /// </summary>
    public struct TimeInterval
    {
        public TimeInterval(DateTime start, DateTime end)
        {
            this.Start = start;
            this.End = end;
        }

        public DateTime Start { get; }
        public DateTime End { get; }
    }
}
