using EvdeFen.Sql;

namespace DevOpsConnector
{
    /// <summary>
    /// The short names this part reads an error by: c its code, P its message.
    /// </summary>
    internal static class DataAccessExceptionExtensions
    {
        public static string c(this DataAccessException error) { return error.GetCode(); }
        public static string P(this DataAccessException error) { return error.Message; }
    }
}
