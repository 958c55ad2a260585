using System;

namespace SharePointConnector
{
    /// <summary>
    /// A fault of the worker threads (timeout 201, interrupted 301); e gives any fault's text.
    /// </summary>
    internal class ExceptionFormatter : Exception
    {
        public ExceptionFormatter(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; private set; }

        /// <summary>The fault's message, or "" for none.</summary>
        public static string e(Exception ex)
        {
            return ex == null ? "" : ex.Message;
        }
    }
}
