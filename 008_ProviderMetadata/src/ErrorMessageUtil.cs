using System;

namespace ProviderMetadata
{
    /// <summary>
    /// The message of an error, as wrapped into a DataAccessException.
    /// </summary>
    internal static class ErrorMessageUtil
    {
        internal static string q(Exception e)
        {
            return e == null ? "" : e.Message;
        }
    }
}
