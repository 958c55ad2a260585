using System;

namespace DevOpsConnector
{
    /// <summary>
    /// A date-time value as the value converters hand it on: the instant plus whether it carries
    /// a time part.
    /// </summary>
    public class IntervalValue
    {
        private readonly DateTime value;
        private readonly bool hasTime;

        public IntervalValue(DateTime value, bool hasTime)
        {
            this.value = value;
            this.hasTime = hasTime;
        }

        public IntervalValue(DateTime value) : this(value, true)
        {
        }

        public DateTime GetValue()
        {
            return value;
        }

        public bool HasTime()
        {
            return hasTime;
        }

        public override string ToString()
        {
            return hasTime ? value.ToString("yyyy-MM-dd HH:mm:ss") : value.ToString("yyyy-MM-dd");
        }
    }
}
