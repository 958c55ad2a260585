namespace EvdeFen.Sql
{
    /// <summary>
    /// ALTER TABLE [IF EXISTS] name action; the dialect reads and writes the action.
    /// </summary>
    public class SqlAlterTableStatement : SqlStatement
    {
        private AlterAction alterTableAction;
        private bool hasIfExists;

        public SqlAlterTableStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlAlterTableStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tokenizer.EnsureNextToken("ALTER");
            tokenizer.EnsureNextToken("TABLE");
            // LookaheadToken2 only peeks. IF is consumed only after the peek shows it, and EXISTS
            // is then required; without IF, the table name is read next.
            if (tokenizer.LookaheadToken2().Equals("IF"))
            {
                tokenizer.NextToken();
                tokenizer.EnsureNextToken("EXISTS");
                hasIfExists = true;
            }
            // The table name may be qualified; the dialect's ReservedNames rules read it.
            SetTable(ReservedNames.ParseObjectName(tokenizer, dialectProcessor));
            // The dialect reads the action from the tokens after the table name. A null result
            // means it knows no such action, and that is reported as malformed SQL.
            alterTableAction = GetDialectProcessor().ParseAlterAction(tokenizer);
            if (alterTableAction == null)
            {
                throw tokenizer.MalformedSql("Unknown ALTER TABLE action.");
            }
        }

        public override StatementType GetStatementType()
        {
            return StatementType.ALTERTABLE;
        }

        /// <summary>
        /// The action; every ALTER TABLE action is an AlterTableAction.
        /// </summary>
        public AlterTableAction GetAlterTableAction()
        {
            return (AlterTableAction)alterTableAction;
        }

        public void SetAlterTableAction(AlterAction action)
        {
            alterTableAction = action;
        }

        public bool HasIfExists()
        {
            return hasIfExists;
        }

        /// <summary>
        /// The visitor sees the statement first and then its table; the action itself is not
        /// visited.
        /// </summary>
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
            // Built with no dialect and filled by Copy. The copy holds the same action object as
            // the source, not a copy of it.
            SqlAlterTableStatement copy = new SqlAlterTableStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            alterTableAction = ((SqlAlterTableStatement)obj).alterTableAction;
            hasIfExists = ((SqlAlterTableStatement)obj).hasIfExists;
        }
    }
}
