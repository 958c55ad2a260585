using System;
using System.Data.Common;
using System.Data.CData.MySQL;

namespace ProviderMetadata
{
    /// <summary>
    /// Turns an engine error into the DbException that the ADO.NET classes throw.
    /// </summary>
    internal static class ErrorTranslator
    {
        internal static Exception I(Exception e)
        {
            if (e is DbException)
                return e;
            EvdeFen.Sql.DataAccessException dataError = e as EvdeFen.Sql.DataAccessException;
            if (dataError != null)
                return new MySQLException(dataError.GetCode(), dataError.Message, e);
            return new MySQLException(null, e.Message, e);
        }
    }
}
