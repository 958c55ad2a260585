using System;

namespace EvdeFen.JIRA {
    class DateTimeHelper : IComparable<DateTimeHelper> {
        private readonly DateTime _value;

        private DateTimeHelper(DateTime value) {
            _value = value;
        }

        public static DateTimeHelper Now() {
            return new DateTimeHelper(DateTime.UtcNow);
        }

        /// <summary>Now plus the given seconds (or minutes when inMinutes is true).</summary>
        public static DateTimeHelper Add(int amount, bool inMinutes) {
            return new DateTimeHelper(inMinutes ? DateTime.UtcNow.AddMinutes(amount) : DateTime.UtcNow.AddSeconds(amount));
        }

        public int CompareTo(DateTimeHelper other) {
            return _value.CompareTo(other._value);
        }
    }
}
