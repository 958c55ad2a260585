namespace EvdeFen.Sql
{
    /// <summary>
    /// DROP {TABLE | VIEW | LOCAL VIEW ...} [IF EXISTS] name.
    /// </summary>
    public class SqlDropStatement : SqlStatement
    {
        /// <summary>
        /// TABLE is the default for statements built without a tokenizer.
        /// </summary>
        private string dropTargetType = "TABLE";
        private bool dropIfExist;

        public SqlDropStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlDropStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tokenizer.EnsureNextToken("DROP");
            // The target is upper-cased, and each following VIEW keyword is appended. "DROP LOCAL
            // VIEW v" gives "LOCAL VIEW", while "DROP VIEW v" gives "VIEW".
            string target = tokenizer.NextToken().Value.ToUpperInvariant();
            while (!tokenizer.EOF() && tokenizer.LookaheadToken2().Kind == TokenKind.Keyword && tokenizer.LookaheadToken2().Equals("VIEW"))
            {
                target += " " + tokenizer.NextToken().Value.ToUpperInvariant();
            }
            dropTargetType = target;
            // IF must be followed by EXISTS. Otherwise EnsureNextToken throws.
            if (tokenizer.LookaheadToken2().Equals("IF"))
            {
                tokenizer.NextToken();
                tokenizer.EnsureNextToken("EXISTS");
                dropIfExist = true;
            }
            SetTable(ReservedNames.ParseObjectName(tokenizer, dialectProcessor));
        }

        public override StatementType GetStatementType()
        {
            return StatementType.DROP;
        }

        /// <summary>
        /// The statement names no select or value columns: an empty list, so callers can loop over it.
        /// </summary>
        public override SqlCollection<SqlColumn> GetColumns()
        {
            return new SqlCollection<SqlColumn>();
        }

        public string DropTargetType()
        {
            return dropTargetType;
        }

        public void SetDropTargetType(string type)
        {
            dropTargetType = type;
        }

        public bool GetDropIfExist()
        {
            return dropIfExist;
        }

        public void SetDropIfExist(bool value)
        {
            dropIfExist = value;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            if (table != null)
            {
                table.Accept(visitor);
            }
        }

        public override object Clone()
        {
            SqlDropStatement copy = new SqlDropStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            // Strings are immutable, so sharing the target text with the source is enough.
            dropTargetType = ((SqlDropStatement)obj).dropTargetType;
            dropIfExist = ((SqlDropStatement)obj).dropIfExist;
        }
    }
}
