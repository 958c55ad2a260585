namespace EvdeFen.Sql
{
    /// <summary>
    /// A statement the engine does not read but hands to the source as written.
    /// </summary>
    public class SqlPassThroughStatement : SqlStatement
    {
        private string sqlText;
        private SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();

        public SqlPassThroughStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlPassThroughStatement(SqlTokenizer tokenizer)
            : this(tokenizer, null)
        {
        }

        /// <summary>
        /// Takes the rest of the tokenizer's text and consumes it.
        /// </summary>
        public SqlPassThroughStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            // Keeps the remaining text from the tokenizer's position, trimmed. The loop below then
            // steps the tokenizer to its end so none of that text is read again. The tokens it
            // passes are dropped.
            sqlText = tokenizer.GetInputText().Substring(tokenizer.CurrentPosition()).Trim();
            while (!tokenizer.EOF())
            {
                tokenizer.NextToken();
            }
        }

        public override StatementType GetStatementType()
        {
            return StatementType.PASSTHROUGH;
        }

        public string GetSqlText()
        {
            return sqlText;
        }

        public void SetSqlText(string text)
        {
            sqlText = text;
        }

        public override SqlCollection<SqlColumn> GetColumns()
        {
            return columns;
        }

        public void SetColumns(SqlCollection<SqlColumn> columns)
        {
            // Null becomes an empty collection, so GetColumns never hands back null after this
            // call.
            this.columns = columns ?? new SqlCollection<SqlColumn>();
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override object Clone()
        {
            // The cast picks the Dialect constructor, because a bare null would fit both the
            // Dialect and the SqlTokenizer overloads.
            SqlPassThroughStatement copy = new SqlPassThroughStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            sqlText = ((SqlPassThroughStatement)obj).sqlText;
            // The column list is cloned so the copy and the original do not share one collection.
            columns = (SqlCollection<SqlColumn>)((SqlPassThroughStatement)obj).columns.Clone();
        }
    }
}
