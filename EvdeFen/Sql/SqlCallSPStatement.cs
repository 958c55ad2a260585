namespace EvdeFen.Sql
{
    /// <summary>
    /// CALL procedure(arg, ...): the arguments are positional and form the parameter list.
    /// </summary>
    public class SqlCallSPStatement : SqlStatement
    {
        public SqlCallSPStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlCallSPStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            // Unlike CACHE, the keyword is checked here.
            tokenizer.EnsureNextToken("CALL");
            SetTable(ReservedNames.ParseObjectName(tokenizer, dialectProcessor));
            SqlCollection<SqlValueExpression> arguments = new SqlCollection<SqlValueExpression>();
            // Parentheses are optional. "CALL p" and "CALL p()" both give an empty parameter list.
            if (tokenizer.LookaheadToken2().Equals("("))
            {
                tokenizer.NextToken();
                if (!tokenizer.LookaheadToken2().Equals(")"))
                {
                    do
                    {
                        SqlExpression argument = SqlExpressionParser.ParseExpression(tokenizer, this);
                        // Only value expressions are accepted. A column reference or a compound
                        // expression aborts the parse.
                        if (!(argument is SqlValueExpression))
                        {
                            throw tokenizer.MalformedSql("CALL arguments must be constants or parameters.");
                        }
                        arguments.Add((SqlValueExpression)argument);
                    }
                    while (ReservedNames.SkipComma(tokenizer));
                }
                tokenizer.EnsureNextToken(")");
            }
            // Always set, even when empty, so the parameter list is never left from an earlier
            // state.
            SetParameterList(arguments);
        }

        public override StatementType GetStatementType()
        {
            return StatementType.CALL;
        }

        public string GetProcedureName()
        {
            // The procedure name lives in the table-name field that SetTable filled.
            return tableName;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override object Clone()
        {
            SqlCallSPStatement copy = new SqlCallSPStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        /// <summary>
        /// The arguments are the parameter list itself (constants too), so the copy clones them
        /// rather than looking for parameters in its tree.
        /// </summary>
        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            SetParameterList((SqlCollection<SqlValueExpression>)obj.GetParameterList().Clone());
        }
    }
}
