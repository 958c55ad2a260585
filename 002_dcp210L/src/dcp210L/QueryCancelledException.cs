using System;
namespace dcp210L
{
    /// <summary>
    /// Thrown by CancellationFlag.t when the cancel flag is set.
    /// </summary>
    internal class QueryCancelledException : Exception
    {
    }
}
