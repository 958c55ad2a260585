using System;

namespace ProviderMetadata
{
    /// <summary>
    /// Copies part of one array into another.
    /// </summary>
    internal static class ArrayCopier
    {
        /// <summary>The clock in milliseconds, for elapsed times.</summary>
        internal static long L()
        {
            return System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency;
        }

        internal static void P(Array source, int sourceIndex, Array target, int targetIndex, int length)
        {
            Array.Copy(source, sourceIndex, target, targetIndex, length);
        }
    }
}
