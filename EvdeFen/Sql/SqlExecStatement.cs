namespace EvdeFen.Sql
{
    /// <summary>
    /// EXEC[UTE] procedure [@]name = value, ... Each argument is a column named after the
    /// parameter as written (with its @ when it had one) whose value expression is the argument;
    /// unnamed arguments get "@1", "@2"... by position.
    /// </summary>
    public class SqlExecStatement : SqlStatement
    {
        private SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
        private System.Collections.Generic.HashSet<int> positional = new System.Collections.Generic.HashSet<int>();

        public SqlExecStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlExecStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            // Skips EXEC or EXECUTE without checking which one it is.
            tokenizer.NextToken();
            SetTable(ReservedNames.ParseObjectName(tokenizer, dialectProcessor));
            // A procedure with no arguments ends the statement here or at a semicolon.
            if (tokenizer.EOF() || tokenizer.LookaheadToken2().Equals(";"))
            {
                return;
            }
            int position = 0;
            do
            {
                position++;
                SqlToken first = tokenizer.LookaheadToken2();
                string name = null;
                // Keywords are tried too, so a parameter spelled like a keyword can still be
                // named.
                if (first.Kind == TokenKind.Identifier || first.Kind == TokenKind.Parameter || first.Kind == TokenKind.Keyword)
                {
                    int start = tokenizer.CurrentPosition();
                    tokenizer.NextToken();
                    if (tokenizer.LookaheadToken2().Equals("="))
                    {
                        tokenizer.NextToken();
                        name = first.Value;
                    }
                    else
                    {
                        // Without "=" the token was the start of a value, so the tokenizer goes
                        // back and the whole token is reread as an expression.
                        tokenizer.Backtrack(start);
                    }
                }
                SqlExpression value = SqlExpressionParser.ParseExpression(tokenizer, this);
                if (name == null)
                {
                    // The 0-based index is recorded before Add, while the generated name uses the
                    // 1-based position. For example, an unnamed third argument gets index 2 and
                    // name "@3".
                    positional.Add(columns.Size());
                }
                columns.Add(new SqlGeneralColumn(name ?? "@" + position, value));
            }
            while (ReservedNames.SkipComma(tokenizer));
        }

        public override StatementType GetStatementType()
        {
            return StatementType.EXEC;
        }

        public string GetProcedureName()
        {
            return tableName;
        }

        /// <summary>
        /// True when the argument at this index was written without a name.
        /// </summary>
        public bool IsPositional(int index)
        {
            return positional.Contains(index);
        }

        public override SqlCollection<SqlColumn> GetColumns()
        {
            return columns;
        }

        public void SetColumns(SqlCollection<SqlColumn> columns)
        {
            // A null list becomes an empty one, so GetColumns and Accept never see null.
            this.columns = columns ?? new SqlCollection<SqlColumn>();
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            foreach (SqlColumn column in columns)
            {
                column.Accept(visitor);
            }
        }

        public override object Clone()
        {
            SqlExecStatement copy = new SqlExecStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            columns = (SqlCollection<SqlColumn>)((SqlExecStatement)obj).columns.Clone();
            // A new set, so marking arguments on the clone leaves the source untouched.
            positional = new System.Collections.Generic.HashSet<int>(((SqlExecStatement)obj).positional);
        }
    }
}
