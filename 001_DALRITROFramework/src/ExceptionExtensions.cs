/*
 * Formats an exception as a single text report.
 */
using System;

namespace DALRITRO.Framework
{
    public static class ExceptionExtensions
    {
        private const string MessageTemplate = 
            "Exception occurred." +
            "{0}{1}" +
            "{0}{2}" +
            "{0}{3}";

        public static string GetFullReport(this Exception ex)
        {
            // Reports only the innermost exception: a header, then its type, message and stack
            // trace, each on its own line.
            ex = ex.GetBaseException();
            return string.Format(MessageTemplate, Environment.NewLine, ex.GetType(), ex.Message, ex.StackTrace);
        }
    }
}
