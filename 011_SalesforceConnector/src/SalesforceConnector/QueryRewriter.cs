using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Rewrites a SELECT *: g gives a parser of the same query with the columns listed.
    /// </summary>
    internal static class QueryRewriter
    {
        public static SqlParser g(SqlParser parser, string[] columns)
        {
            if (columns == null || columns.Length == 0) return parser;
            SqlStatement statement = parser.GetStatement();
            SqlCollection<SqlColumn> list = new SqlCollection<SqlColumn>();
            foreach (string column in columns)
            {
                list.Add(new SqlGeneralColumn(statement.GetTable(), column));
            }
            ((SqlQueryStatement)statement).SetColumns(list);
            return new SqlParser(statement);
        }
    }
}
