using System;

namespace SalesforceConnector
{
    /// <summary>
    /// The message an error is reported with.
    /// </summary>
    internal static class ExceptionMessages
    {
        public static string j(Exception ex) { return ex == null ? "" : ex.Message; }

        public static string GetMessage(Exception ex) { return j(ex); }
    }
}
