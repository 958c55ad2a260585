using System;

namespace ProviderMetadata
{
    /// <summary>
    /// An error of a statement, a procedure or a type descriptor, with its code; the static
    /// members make it (c, f, Create) or its message (J, Format) from a {0} format.
    /// </summary>
    internal class ProcedureException : DataAccessException
    {
        public ProcedureException(string code, string message) : base(code, message)
        {
        }

        public ProcedureException(string code, string message, Exception innerException) : base(code, message, innerException)
        {
        }

        internal static ProcedureException c(string code, string format, params object[] args)
        {
            return new ProcedureException(code, Format(format, args));
        }

        internal static ProcedureException Create(string code, string format, params object[] args)
        {
            return c(code, format, args);
        }

        internal static ProcedureException f(string code, string format, Exception innerException, params object[] args)
        {
            return new ProcedureException(code, Format(format, args), innerException);
        }

        internal static string J(string format, params object[] args)
        {
            return Format(format, args);
        }

        internal static string Format(string format, object[] args)
        {
            return ExceptionFactory.W(format, args);
        }
    }
}
