namespace EvdeFen.Sql
{
    /// <summary>
    /// CREATE [LOCAL] VIEW name [(columns)] AS query.
    /// </summary>
    public class SqlCreateViewStatement : SqlStatement
    {
        private readonly bool localView;
        private readonly SqlCollection<SqlColumn> columns;
        private readonly SqlQueryStatement viewQuery;

        public SqlCreateViewStatement(SqlTable table, SqlCollection<SqlColumn> columns, SqlQueryStatement viewQuery, bool localView, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            SetTable(table);
            this.columns = columns ?? new SqlCollection<SqlColumn>();
            this.viewQuery = viewQuery;
            this.localView = localView;
        }

        /// <summary>
        /// Reads CREATE [LOCAL] VIEW name [(column, ...)] AS query.
        /// </summary>
        public SqlCreateViewStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tokenizer.EnsureNextToken("CREATE");
            if (tokenizer.LookaheadToken2().Equals("LOCAL"))
            {
                tokenizer.NextToken();
                localView = true;
            }
            tokenizer.EnsureNextToken("VIEW");
            SetTable(ReservedNames.ParseObjectName(tokenizer, dialectProcessor));
            columns = new SqlCollection<SqlColumn>();
            if (tokenizer.LookaheadToken2().Equals("("))
            {
                tokenizer.NextToken();
                do
                {
                    columns.Add(ReservedNames.ParseColumnName(tokenizer, dialectProcessor));
                }
                while (ReservedNames.SkipComma(tokenizer));
                tokenizer.EnsureNextToken(")");
            }
            tokenizer.EnsureNextToken("AS");
            viewQuery = SqlParser.ParseQueryExpression(tokenizer, dialectProcessor);
        }

        public override StatementType GetStatementType()
        {
            return StatementType.CREATEVIEW;
        }

        public bool IsLocalView()
        {
            return localView;
        }

        public override SqlCollection<SqlColumn> GetColumns()
        {
            return columns;
        }

        public SqlQueryStatement GetViewQuery()
        {
            return viewQuery;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            SqlTable table = GetTable();
            if (table != null)
            {
                table.Accept(visitor);
            }
        }

        public override object Clone()
        {
            SqlTable table = GetTable();
            return new SqlCreateViewStatement(table == null ? null : (SqlTable)table.Clone(), (SqlCollection<SqlColumn>)columns.Clone(), viewQuery == null ? null : (SqlQueryStatement)viewQuery.Clone(), localView, GetDialectProcessor());
        }
    }
}
