namespace SalesforceConnector
{
    /// <summary>
    /// The API limits the service reports in the LimitInfoHeader of its replies: H runs a small
    /// query to get a fresh header, L reads the last one kept ("LimitInfo").
    /// </summary>
    internal static class LimitService
    {
        public static object L(CommandContext context, string key)
        {
            object value = context.GetObject(key);
            IAuditContext connection = context.GetObject("connection") as IAuditContext;
            return value ?? (connection == null ? null : connection.GM().NF(key));
        }

        public static void H(string soql, IAuditContext connection)
        {
            ((NativeConnection)connection).ExecuteSql(soql, null, false);
        }
    }
}
