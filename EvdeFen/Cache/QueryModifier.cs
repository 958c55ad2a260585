using EvdeFen.Sql;

namespace EvdeFen.Cache
{
    /// <summary>
    /// Fits a statement to a cache database before it is built as text: it drops the parts the
    /// database does not take (LIMIT, ORDER BY) when its statement list leaves them out.
    /// </summary>
    public class QueryModifier
    {
        private readonly IConnectionSource source;
        private readonly bool keepLimit;
        private readonly bool keepOrderBy;

        public QueryModifier(IConnectionSource source, bool keepLimit, bool keepOrderBy)
        {
            this.source = source;
            this.keepLimit = keepLimit;
            this.keepOrderBy = keepOrderBy;
        }

        public void Modify(SqlParser parser)
        {
            SqlSelectStatement select = parser.GetStatement() as SqlSelectStatement;
            if (select == null)
                return;
            string[] allowed = source.GetStatementFilter().I;
            if (!keepLimit && !Allows(allowed, "LIMIT"))
                select.SetLimitExpr(null);
            if (!keepOrderBy && !Allows(allowed, "ORDERBY"))
                select.SetOrderBy(null);
        }

        private static bool Allows(string[] allowed, string name)
        {
            if (allowed == null)
                return true;
            foreach (string entry in allowed)
            {
                if (string.Equals(entry, name, System.StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
