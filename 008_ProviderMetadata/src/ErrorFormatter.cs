using System;

namespace ProviderMetadata
{
    /// <summary>
    /// The text of an error for the log.
    /// </summary>
    internal static class ErrorFormatter
    {
        internal static string S(Exception e)
        {
            return ExceptionFormatter.GetMessage(e);
        }
    }
}
