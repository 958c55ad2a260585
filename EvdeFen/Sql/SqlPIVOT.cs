namespace EvdeFen.Sql
{
    /// <summary>
    /// PIVOT / UNPIVOT part of a FROM item: the aggregate, the column whose values become
    /// columns, and those values.
    /// </summary>
    public class SqlPIVOT
    {
        private readonly PIVOTType pivotType;
        private readonly SqlFormulaColumn aggregate;
        private readonly SqlColumn forColumn;
        private readonly SqlCollection<SqlColumn> inColumns;
        private readonly string alias;

        public SqlPIVOT(PIVOTType pivotType, SqlFormulaColumn aggregate, SqlColumn forColumn, SqlCollection<SqlColumn> inColumns, string alias)
        {
            this.pivotType = pivotType;
            this.aggregate = aggregate;
            this.forColumn = forColumn;
            this.inColumns = inColumns;
            this.alias = alias;
        }

        /// <summary>
        /// PIVOT or UNPIVOT (the same as GetPivotType).
        /// </summary>
        public new PIVOTType GetType()
        {
            return pivotType;
        }

        public PIVOTType GetPivotType()
        {
            return pivotType;
        }

        public SqlFormulaColumn GetAggregate()
        {
            return aggregate;
        }

        public SqlColumn GetForColumn()
        {
            return forColumn;
        }

        public SqlCollection<SqlColumn> GetInColumns()
        {
            return inColumns;
        }

        public string GetAlias()
        {
            return alias;
        }
    }
}
