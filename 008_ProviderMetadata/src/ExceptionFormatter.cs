using System;

namespace ProviderMetadata
{
    /// <summary>
    /// The text of an error as it is logged and passed on: its message.
    /// </summary>
    internal static class ExceptionFormatter
    {
        internal static string GetMessage(Exception e)
        {
            return e == null ? "" : e.Message;
        }

        internal static string Format(Exception e)
        {
            return GetMessage(e);
        }
    }
}
