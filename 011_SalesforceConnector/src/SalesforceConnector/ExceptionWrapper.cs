using System;

namespace SalesforceConnector
{
    /// <summary>
    /// Turns an error into the provider's DbException.
    /// </summary>
    internal static class ExceptionWrapper
    {
        public static Exception PrepareAndLogException(Exception ex)
        {
            // DbExceptions pass through unchanged. Anything else is wrapped, keeping the
            // ApiException code or null.
            if (ex is System.Data.Common.DbException) return ex;
            ApiException api = ex as ApiException;
            return new System.Data.CData.Salesforce.SalesforceException(api == null ? null : api.GetCode(), ex.Message, ex);
        }
    }
}
