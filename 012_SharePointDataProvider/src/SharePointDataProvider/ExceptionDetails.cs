using System;

namespace SharePointDataProvider
{
    /// <summary>
    /// The text an exception is reported with.
    /// </summary>
    internal static class ExceptionDetails
    {
        public static string GetMessage(Exception ex)
        {
            return ex == null ? "" : ex.Message;
        }
    }
}
