/*
 * Supplies the current UTC time through an interface; TimeService reads the system clock.
 */
using System;

namespace DALRITRO.Framework
{
    public interface ITimeService
    {
        DateTime UtcNow { get; }
    }

    public class TimeService : ITimeService
    {
        public DateTime UtcNow { get { return DateTime.UtcNow; } }
    }
}
