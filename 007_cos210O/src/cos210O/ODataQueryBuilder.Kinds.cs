namespace cos210O
{
    /// <summary>
    /// The second half of ODataQueryBuilder: how far a SQL expression can go into the OData query, and how the
    /// row count is asked for.
    /// </summary>
    internal partial class ODataQueryBuilder
    {
        /// <summary>Whether an expression can be sent in $filter: sent, dropped from the request, or kept for the engine.</summary>
        protected internal enum FN
        {
            Supported,
            Unsupported,
            Ignored
        }

        /// <summary>How the request asks for the number of rows ($count).</summary>
        protected internal enum Fk
        {
            None,
            InlineCount,
            CountOnly
        }
    }
}
