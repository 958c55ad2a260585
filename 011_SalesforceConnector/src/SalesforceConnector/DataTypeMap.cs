namespace SalesforceConnector
{
    /// <summary>
    /// The request value types: InsertUpdate is the type values of an insert or update are
    /// written as unless their column says otherwise.
    /// </summary>
    internal static class DataTypeMap<T>
    {
        public static T InsertUpdate = default(T);
    }
}
