namespace SalesforceConnector
{
    /// <summary>
    /// The error of a query that leaves out a filter the service requires.
    /// </summary>
    internal class RequiredFilterException : ApiException
    {
        public RequiredFilterException(string code, params string[] columns) : base(code, "The query must filter on: " + string.Join(", ", columns) + ".")
        {
            Columns = columns;
        }

        /// <summary>The columns the WHERE clause must name.</summary>
        public readonly string[] Columns;
    }
}
