namespace EvdeFen.Sql
{
    /// <summary>
    /// ALTER [LOCAL] VIEW name [(columns)] AS query.
    /// </summary>
    public class SqlAlterViewStatement : SqlStatement
    {
        private readonly bool localView;
        private readonly SqlCollection<SqlColumn> columns;
        private readonly SqlQueryStatement viewQuery;

        public SqlAlterViewStatement(SqlTable table, SqlCollection<SqlColumn> columns, SqlQueryStatement viewQuery, bool localView, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            SetTable(table);
            this.columns = columns ?? new SqlCollection<SqlColumn>();
            this.viewQuery = viewQuery;
            this.localView = localView;
        }

        /// <summary>
        /// Reads ALTER [LOCAL] VIEW name [(column, ...)] AS query.
        /// </summary>
        public SqlAlterViewStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tokenizer.EnsureNextToken("ALTER");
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
            return StatementType.ALTERVIEW;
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
            return new SqlAlterViewStatement(table == null ? null : (SqlTable)table.Clone(), (SqlCollection<SqlColumn>)columns.Clone(), viewQuery == null ? null : (SqlQueryStatement)viewQuery.Clone(), localView, GetDialectProcessor());
        }
    }
}
