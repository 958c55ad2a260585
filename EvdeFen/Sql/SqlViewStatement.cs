namespace EvdeFen.Sql
{
    /// <summary>
    /// What CREATE VIEW and ALTER VIEW share: [LOCAL] VIEW name [(columns)] AS query after the statement's keyword.
    /// </summary>
    public abstract class SqlViewStatement : SqlStatement
    {
        private readonly bool localView;
        private readonly SqlCollection<SqlColumn> columns;
        private readonly SqlQueryStatement viewQuery;

        protected SqlViewStatement(SqlTable table, SqlCollection<SqlColumn> columns, SqlQueryStatement viewQuery, bool localView, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            SetTable(table);
            // A null column list becomes empty, so GetColumns and Clone always have a list.
            this.columns = columns ?? new SqlCollection<SqlColumn>();
            this.viewQuery = viewQuery;
            this.localView = localView;
        }

        /// <summary>
        /// Reads keyword [LOCAL] VIEW name [(column, ...)] AS query.
        /// </summary>
        protected SqlViewStatement(string keyword, SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tokenizer.EnsureNextToken(keyword);
            // LOCAL is optional; it is consumed, and the view marked local, only when the
            // look-ahead reads it.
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
                // Once the parenthesis is open, at least one column name is read, then one more
                // for each comma.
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

        /// <summary>Hands the view's name to the visitor, after the visitor has seen the statement.</summary>
        protected void AcceptTable(ISqlQueryVisitor visitor)
        {
            // The table can be null when the first constructor was given none.
            SqlTable table = GetTable();
            if (table != null)
            {
                table.Accept(visitor);
            }
        }

        public override object Clone()
        {
            SqlTable table = GetTable();
            // Every part is cloned and Create builds the copy, so a subclass keeps its own
            // statement kind.
            return Create(table == null ? null : (SqlTable)table.Clone(), (SqlCollection<SqlColumn>)columns.Clone(), viewQuery == null ? null : (SqlQueryStatement)viewQuery.Clone(), localView, GetDialectProcessor());
        }

        /// <summary>A statement of this kind over the given parts (Clone).</summary>
        protected abstract SqlViewStatement Create(SqlTable table, SqlCollection<SqlColumn> columns, SqlQueryStatement viewQuery, bool localView, Dialect dialectProcessor);
    }
}
