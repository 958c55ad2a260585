namespace EvdeFen.Sql
{
    /// <summary>
    /// One ORDER BY item: expression, direction and optional NULLS FIRST/LAST.
    /// </summary>
    public class SqlOrderSpec : ISqlCloneable
    {
        private SqlExpression expr;
        private SortOrder order;
        private bool hasNulls;
        private bool nullsFirst;

        public SqlOrderSpec(SqlExpression expr, SortOrder order)
        {
            this.expr = expr;
            this.order = order;
        }

        public SqlOrderSpec(SqlExpression expr, SortOrder order, bool hasNulls, bool nullsFirst)
            : this(expr, order)
        {
            this.hasNulls = hasNulls;
            this.nullsFirst = nullsFirst;
        }

        public SqlExpression GetExpr()
        {
            return expr;
        }

        public SortOrder GetOrder()
        {
            return order;
        }

        public bool HasNulls()
        {
            return hasNulls;
        }

        public bool IsNullsFirst()
        {
            return nullsFirst;
        }

        /// <summary>
        /// The column name the item sorts by, or null when it sorts by another expression.
        /// </summary>
        public string GetResolvedColumnName()
        {
            SqlColumn column = expr as SqlColumn;
            return column == null ? null : column.GetColumnName();
        }

        public object Clone()
        {
            return new SqlOrderSpec((SqlExpression)expr.Clone(), order, hasNulls, nullsFirst);
        }
    }
}
