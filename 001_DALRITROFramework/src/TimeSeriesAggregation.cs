/*
 * Holds two lookups for a time series: the dates in each period and the period each date falls in.
 */
using System;
using System.Collections.Generic;

namespace DALRITRO.Framework
{
    public struct TimeSeriesAggregation
    {
        /// <summary>
        /// Keeps the references as passed; nothing checks that the two lookups agree.
        /// </summary>
        public TimeSeriesAggregation(IDictionary<TimeInterval, DateTime[]> datesInPeriod, IDictionary<DateTime, TimeInterval> periodForDate)
        {
            this.DatesInPeriod = datesInPeriod;
            this.PeriodForDate = periodForDate;
        }

        public IDictionary<TimeInterval, DateTime[]> DatesInPeriod { get; }
        public IDictionary<DateTime, TimeInterval> PeriodForDate { get; }
    }
}
