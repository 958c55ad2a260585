namespace EvdeFen.Sql
{
    /// <summary>
    /// OVER (PARTITION BY ... ORDER BY ... [frame]) of a window function.
    /// </summary>
    public class SqlOverClause : ISqlCloneable
    {
        private readonly SqlCollection<SqlExpression> partitionBy;
        private readonly SqlCollection<SqlOrderSpec> orderBy;
        private readonly SqlFrameClause frame;

        public SqlOverClause(SqlCollection<SqlExpression> partitionBy, SqlCollection<SqlOrderSpec> orderBy, SqlFrameClause frame)
        {
            // A null list becomes an empty one, so the getters never return null.
            this.partitionBy = partitionBy ?? new SqlCollection<SqlExpression>();
            this.orderBy = orderBy ?? new SqlCollection<SqlOrderSpec>();
            this.frame = frame;
        }

        public SqlCollection<SqlExpression> GetPartitionBy()
        {
            return partitionBy;
        }

        public SqlCollection<SqlOrderSpec> GetOrderBy()
        {
            return orderBy;
        }

        public SqlFrameClause GetFrameClause()
        {
            return frame;
        }

        public object Clone()
        {
            // The frame clause is passed as it is, so the clone and this clause share one frame
            // object.
            return new SqlOverClause((SqlCollection<SqlExpression>)partitionBy.Clone(), (SqlCollection<SqlOrderSpec>)orderBy.Clone(), frame);
        }
    }
}
