using System;

namespace ProviderMetadata
{
    /// <summary>
    /// Copies part of one array into another.
    /// </summary>
    internal static class ArrayCopier
    {
        internal static void P(Array source, int sourceIndex, Array target, int targetIndex, int length)
        {
            Array.Copy(source, sourceIndex, target, targetIndex, length);
        }
    }
}
