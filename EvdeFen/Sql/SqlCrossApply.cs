namespace EvdeFen.Sql
{
    /// <summary>
    /// CROSS APPLY / OUTER APPLY of a table-valued function, with its alias, the column
    /// definitions of an optional WITH (...) list, and the table the engine stands in for its
    /// rows once they are fetched (null until then).
    /// </summary>
    public class SqlCrossApply : ISqlCloneable
    {
        private readonly SqlFormulaColumn tableValuedFunction;
        private readonly string alias;
        private readonly SqlCollection<SqlColumnDefinition> columnDefinitions;
        private readonly SqlTable pseudoTable;
        private bool isOuter;
        private SqlCrossApply next;

        public SqlCrossApply(SqlFormulaColumn tableValuedFunction, string alias, SqlCollection<SqlColumnDefinition> columnDefinitions, SqlTable pseudoTable)
        {
            this.tableValuedFunction = tableValuedFunction;
            this.alias = alias;
            this.columnDefinitions = columnDefinitions ?? new SqlCollection<SqlColumnDefinition>();
            this.pseudoTable = pseudoTable;
        }

        public SqlCrossApply(SqlFormulaColumn tableValuedFunction, string alias, SqlCollection<SqlColumnDefinition> columnDefinitions, SqlCrossApply next)
            : this(tableValuedFunction, alias, columnDefinitions, (SqlTable)null)
        {
            this.next = next;
        }

        public SqlTable GetPseudoTable()
        {
            return pseudoTable;
        }

        public void SetOuter(bool isOuter)
        {
            this.isOuter = isOuter;
        }

        public SqlFormulaColumn GetTableValuedFunction()
        {
            return tableValuedFunction;
        }

        public string GetAlias()
        {
            return alias;
        }

        public SqlCollection<SqlColumnDefinition> GetColumnDefinitions()
        {
            return columnDefinitions;
        }

        public bool IsOuter()
        {
            return isOuter;
        }

        /// <summary>
        /// The APPLY that follows this one on the same table, or null.
        /// </summary>
        public SqlCrossApply GetCrossApply()
        {
            return next;
        }

        public void SetCrossApply(SqlCrossApply next)
        {
            this.next = next;
        }

        public object Clone()
        {
            SqlCrossApply copy = new SqlCrossApply((SqlFormulaColumn)tableValuedFunction.Clone(), alias, (SqlCollection<SqlColumnDefinition>)columnDefinitions.Clone(), pseudoTable == null ? null : (SqlTable)pseudoTable.Clone());
            copy.isOuter = isOuter;
            copy.next = next == null ? null : (SqlCrossApply)next.Clone();
            return copy;
        }
    }
}
