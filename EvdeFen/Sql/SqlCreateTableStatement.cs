namespace EvdeFen.Sql
{
    /// <summary>
    /// CREATE [TEMP] TABLE [IF NOT EXISTS] name (column definitions [, PRIMARY KEY (...)]).
    /// </summary>
    public class SqlCreateTableStatement : SqlStatement
    {
        private SqlCollection<SqlColumnDefinition> columnDefinitions = new SqlCollection<SqlColumnDefinition>();
        private bool createIfNotExists;
        private string tableType;
        private string commitType;

        public SqlCreateTableStatement()
            : base(null)
        {
        }

        public SqlCreateTableStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlCreateTableStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tokenizer.EnsureNextToken("CREATE");
            // An optional table-type word may come before TABLE. It is stored upper-case.
            SqlToken token = tokenizer.NextToken();
            if (token.Equals("TEMP") || token.Equals("TEMPORARY") || token.Equals("LOCAL") || token.Equals("GLOBAL"))
            {
                tableType = token.Value.ToUpperInvariant();
                token = tokenizer.NextToken();
            }
            // The token here is either the one after CREATE or the one after the type word.
            if (!token.Equals("TABLE"))
            {
                throw tokenizer.MalformedSql("Expected TABLE after CREATE.");
            }
            // IF NOT EXISTS must follow TABLE directly, before the name.
            if (tokenizer.LookaheadToken2().Equals("IF"))
            {
                tokenizer.NextToken();
                tokenizer.EnsureNextToken("NOT");
                tokenizer.EnsureNextToken("EXISTS");
                createIfNotExists = true;
            }
            SetTable(ReservedNames.ParseObjectName(tokenizer, dialectProcessor));
            tokenizer.EnsureNextToken("(");
            // Parses one element before checking for a comma, then repeats while commas follow.
            do
            {
                SqlToken next = tokenizer.LookaheadToken2();
                // Key constraints may appear anywhere among the columns. They are handed the
                // column list instead of being added as an element of their own.
                if (next.Equals("PRIMARY") || next.Equals("CONSTRAINT") || next.Equals("UNIQUE"))
                {
                    ReservedNames.ParseKeyConstraint(tokenizer, columnDefinitions, GetDialectProcessor());
                }
                else
                {
                    columnDefinitions.Add(GetDialectProcessor().ParseColumnDefinition(tokenizer));
                }
            }
            while (ReservedNames.SkipComma(tokenizer));
            tokenizer.EnsureNextToken(")");
        }

        public override StatementType GetStatementType()
        {
            return StatementType.CREATE;
        }

        /// <summary>
        /// The statement names no select or value columns: an empty list, so callers can loop over it.
        /// </summary>
        public override SqlCollection<SqlColumn> GetColumns()
        {
            // A new list on each call, so adding to it changes nothing in the statement.
            return new SqlCollection<SqlColumn>();
        }

        public SqlCollection<SqlColumnDefinition> GetColumnDefinitions()
        {
            return columnDefinitions;
        }

        /// <summary>
        /// Appends, despite the name. Earlier definitions are kept.
        /// </summary>
        public void SetColumnDefinition(SqlColumnDefinition definition)
        {
            columnDefinitions.Add(definition);
        }

        public bool GetCreateIfNotExists()
        {
            return createIfNotExists;
        }

        public void SetCreateIfNotExists(bool value)
        {
            createIfNotExists = value;
        }

        public string GetTableType()
        {
            return tableType;
        }

        public void SetTableType(string tableType)
        {
            this.tableType = tableType;
        }

        /// <summary>
        /// The parser never sets this. It is null unless SetCommitType was called.
        /// </summary>
        public string GetCommitType()
        {
            return commitType;
        }

        public void SetCommitType(string commitType)
        {
            this.commitType = commitType;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            // The table is null for a statement built empty and not yet given one.
            if (table != null)
            {
                table.Accept(visitor);
            }
        }

        public override object Clone()
        {
            SqlCreateTableStatement copy = new SqlCreateTableStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            SqlCreateTableStatement other = (SqlCreateTableStatement)obj;
            // The definitions are cloned so the copy can be edited on its own.
            columnDefinitions = (SqlCollection<SqlColumnDefinition>)other.columnDefinitions.Clone();
            createIfNotExists = other.createIfNotExists;
            tableType = other.tableType;
            commitType = other.commitType;
        }
    }
}
