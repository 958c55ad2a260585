namespace EvdeFen.Sql
{
    /// <summary>
    /// CREATE [LOCAL] VIEW name [(columns)] AS query.
    /// </summary>
    public class SqlCreateViewStatement : SqlViewStatement
    {
        public SqlCreateViewStatement(SqlTable table, SqlCollection<SqlColumn> columns, SqlQueryStatement viewQuery, bool localView, Dialect dialectProcessor)
            : base(table, columns, viewQuery, localView, dialectProcessor)
        {
        }

        /// <summary>
        /// Reads CREATE [LOCAL] VIEW name [(column, ...)] AS query.
        /// </summary>
        public SqlCreateViewStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base("CREATE", tokenizer, dialectProcessor)
        {
        }

        public override StatementType GetStatementType()
        {
            return StatementType.CREATEVIEW;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            // The statement reaches the visitor before its table does, so a visitor that gathers
            // state from the statement has it ready when it sees the table.
            AcceptTable(visitor);
        }

        /// <summary>
        /// Builds this concrete type from parts, so a view statement made through the factory stays
        /// a CREATE statement.
        /// </summary>
        protected override SqlViewStatement Create(SqlTable table, SqlCollection<SqlColumn> columns, SqlQueryStatement viewQuery, bool localView, Dialect dialectProcessor)
        {
            return new SqlCreateViewStatement(table, columns, viewQuery, localView, dialectProcessor);
        }
    }
}
