namespace EvdeFen.Sql
{
    /// <summary>
    /// ALTER [LOCAL] VIEW name [(columns)] AS query.
    /// </summary>
    public class SqlAlterViewStatement : SqlViewStatement
    {
        public SqlAlterViewStatement(SqlTable table, SqlCollection<SqlColumn> columns, SqlQueryStatement viewQuery, bool localView, Dialect dialectProcessor)
            : base(table, columns, viewQuery, localView, dialectProcessor)
        {
        }

        /// <summary>
        /// Reads ALTER [LOCAL] VIEW name [(column, ...)] AS query.
        /// </summary>
        public SqlAlterViewStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base("ALTER", tokenizer, dialectProcessor)
        {
        }

        public override StatementType GetStatementType()
        {
            return StatementType.ALTERVIEW;
        }

        /// <summary>
        /// The statement is visited first, then its table through AcceptTable.
        /// </summary>
        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            AcceptTable(visitor);
        }

        /// <summary>
        /// The factory the base SqlViewStatement calls, so a statement it builds from this one is
        /// still an ALTER VIEW.
        /// </summary>
        protected override SqlViewStatement Create(SqlTable table, SqlCollection<SqlColumn> columns, SqlQueryStatement viewQuery, bool localView, Dialect dialectProcessor)
        {
            return new SqlAlterViewStatement(table, columns, viewQuery, localView, dialectProcessor);
        }
    }
}
