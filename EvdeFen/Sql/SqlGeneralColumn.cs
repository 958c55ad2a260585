namespace EvdeFen.Sql
{
    /// <summary>
    /// A plain column reference, optionally qualified by a table.
    /// </summary>
    public class SqlGeneralColumn : SqlColumn
    {
        public SqlGeneralColumn(string columnName)
            : base(null, columnName, null)
        {
        }

        /// <summary>
        /// valueExpr is the value assigned to the column, as in SET col = expr or one INSERT value.
        /// </summary>
        public SqlGeneralColumn(string columnName, SqlExpression valueExpr)
            : base(null, columnName, null)
        {
            this.valueExpr = valueExpr;
        }

        public SqlGeneralColumn(string columnName, string alias)
            : base(null, columnName, alias)
        {
        }

        public SqlGeneralColumn(string columnName, string alias, SqlExpression valueExpr)
            : base(null, columnName, alias)
        {
            this.valueExpr = valueExpr;
        }

        public SqlGeneralColumn(SqlTable table, string columnName)
            : base(table, columnName, null)
        {
        }

        public SqlGeneralColumn(SqlTable table, string columnName, string alias)
            : base(table, columnName, alias)
        {
        }

        public SqlGeneralColumn(SqlTable table, string columnName, string alias, SqlExpression valueExpr)
            : base(table, columnName, alias)
        {
            this.valueExpr = valueExpr;
        }

        /// <summary>
        /// Only this constructor sets hasAlias directly. The others leave it as the base
        /// constructor sets it.
        /// </summary>
        public SqlGeneralColumn(SqlTable table, string columnName, string alias, SqlExpression valueExpr, bool hasAlias)
            : base(table, columnName, alias)
        {
            this.valueExpr = valueExpr;
            this.hasAlias = hasAlias;
        }

        public override object Clone()
        {
            // The copy is blank and gets its table, name, alias and value from Copy.
            SqlGeneralColumn copy = new SqlGeneralColumn((string)null);
            copy.Copy(this);
            return copy;
        }
    }
}
