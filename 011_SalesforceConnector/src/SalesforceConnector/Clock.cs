namespace SalesforceConnector
{
    /// <summary>
    /// The time in milliseconds, for waits and polling.
    /// </summary>
    internal static class Clock
    {
        public static long M() { return System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency; }
    }
}
