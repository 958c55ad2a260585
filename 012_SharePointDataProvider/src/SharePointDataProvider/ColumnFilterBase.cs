using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The REST schema's query evaluation: which columns and expressions the source takes.
    /// </summary>
    internal abstract class ColumnFilterBase : SqlQueryVisitor
    {
        /// <summary>Whether formula columns are checked.</summary>
        protected internal bool j;

        protected internal virtual bool IsColumnSupported(SqlColumn column)
        {
            return true;
        }

        protected internal virtual bool CanPushExpression(SqlExpression expression)
        {
            return true;
        }
    }
}
