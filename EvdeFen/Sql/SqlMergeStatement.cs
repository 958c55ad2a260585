namespace EvdeFen.Sql
{
    /// <summary>
    /// MERGE INTO target USING source ON condition, then WHEN MATCHED / WHEN NOT MATCHED
    /// actions (update, insert, delete).
    /// </summary>
    public class SqlMergeStatement : SqlStatement
    {
        private SqlTable sourceTable;
        private SqlConditionNode condition;
        private SqlCollection<SqlMergeOpSpec> mergeOpSpec = new SqlCollection<SqlMergeOpSpec>();
        private SqlCollection<SqlExpression[]> insertValues = new SqlCollection<SqlExpression[]>();

        public SqlMergeStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        /// <summary>
        /// Reads MERGE [INTO] target USING source ON condition, then any number of WHEN clauses.
        /// Each clause adds one spec, in the order written.
        /// </summary>
        public SqlMergeStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tokenizer.EnsureNextToken("MERGE");
            // LookaheadToken2 only peeks. NextToken is what consumes INTO.
            if (tokenizer.LookaheadToken2().Equals("INTO"))
            {
                tokenizer.NextToken();
            }
            SetTable(ReservedNames.ParseTable(tokenizer, dialectProcessor));
            tokenizer.EnsureNextToken("USING");
            sourceTable = SqlTableExpressionParser.Parse(tokenizer, dialectProcessor);
            tokenizer.EnsureNextToken("ON");
            condition = SqlExpressionParser.ParseCondition(tokenizer, this);
            while (tokenizer.LookaheadToken2().Equals("WHEN"))
            {
                tokenizer.NextToken();
                bool matched = true;
                // NOT turns the clause into WHEN NOT MATCHED.
                if (tokenizer.LookaheadToken2().Equals("NOT"))
                {
                    tokenizer.NextToken();
                    matched = false;
                }
                tokenizer.EnsureNextToken("MATCHED");
                tokenizer.EnsureNextToken("THEN");
                // UPDATE and DELETE are accepted only after MATCHED, and INSERT only after NOT
                // MATCHED. Any other pairing throws below.
                if (matched && tokenizer.LookaheadToken2().Equals("UPDATE"))
                {
                    tokenizer.NextToken();
                    tokenizer.EnsureNextToken("SET");
                    SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
                    // The do-while needs at least one col = expr pair. SkipComma decides whether
                    // another pair follows.
                    do
                    {
                        SqlGeneralColumn column = ReservedNames.ParseColumnName(tokenizer, dialectProcessor);
                        tokenizer.EnsureNextToken("=");
                        // The assigned expression is stored on the column itself as its value
                        // expression.
                        column.SetValueExpr(SqlExpressionParser.ParseExpression(tokenizer, this));
                        columns.Add(column);
                    }
                    while (ReservedNames.SkipComma(tokenizer));
                    mergeOpSpec.Add(new SqlMergeUpdateSpec(columns));
                }
                else if (matched && tokenizer.LookaheadToken2().Equals("DELETE"))
                {
                    tokenizer.NextToken();
                    mergeOpSpec.Add(new SqlMergeDeleteSpec());
                }
                else if (!matched && tokenizer.LookaheadToken2().Equals("INSERT"))
                {
                    tokenizer.NextToken();
                    SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
                    tokenizer.EnsureNextToken("(");
                    do
                    {
                        columns.Add(ReservedNames.ParseColumnName(tokenizer, dialectProcessor));
                    }
                    while (ReservedNames.SkipComma(tokenizer));
                    tokenizer.EnsureNextToken(")");
                    tokenizer.EnsureNextToken("VALUES");
                    tokenizer.EnsureNextToken("(");
                    System.Collections.Generic.List<SqlExpression> row = new System.Collections.Generic.List<SqlExpression>();
                    do
                    {
                        row.Add(SqlExpressionParser.ParseExpression(tokenizer, this));
                    }
                    while (ReservedNames.SkipComma(tokenizer));
                    tokenizer.EnsureNextToken(")");
                    // Columns and values are paired by position, so the counts must match. For
                    // example, 3 columns with 2 values throws "The VALUES row holds 2 values for 3
                    // columns."
                    if (row.Count != columns.Size())
                    {
                        throw tokenizer.MalformedSql("The VALUES row holds " + row.Count + " values for " + columns.Size() + " columns.");
                    }
                    for (int i = 0; i < row.Count; i++)
                    {
                        columns.Get(i).SetValueExpr(row[i]);
                    }
                    mergeOpSpec.Add(new SqlMergeInsertSpec(columns));
                }
                else
                {
                    // The message depends on whether NOT was read.
                    throw tokenizer.MalformedSql(matched ? "Expected UPDATE or DELETE after WHEN MATCHED THEN." : "Expected INSERT after WHEN NOT MATCHED THEN.");
                }
            }
        }

        public override StatementType GetStatementType()
        {
            return StatementType.MERGE;
        }

        public SqlTable GetSourceTable()
        {
            return sourceTable;
        }

        public void SetSourceTable(SqlTable table)
        {
            sourceTable = table;
        }

        public override SqlConditionNode GetCriteria()
        {
            // The ON condition serves as the statement's criteria, so code that works through
            // GetCriteria and SetCriteria, such as the modifier, reaches it.
            return condition;
        }

        public override void SetCriteria(SqlConditionNode criteria)
        {
            condition = criteria;
        }

        public SqlCollection<SqlMergeOpSpec> GetMergeOpSpec()
        {
            return mergeOpSpec;
        }

        public void SetMergeOpSpec(SqlCollection<SqlMergeOpSpec> specs)
        {
            // Null becomes an empty list so GetColumns can always iterate.
            mergeOpSpec = specs ?? new SqlCollection<SqlMergeOpSpec>();
        }

        /// <summary>
        /// The columns the actions write: the update columns, then the insert columns.
        /// </summary>
        public override SqlCollection<SqlColumn> GetColumns()
        {
            // A fresh list is built on each call, so adding to it leaves the specs unchanged. A
            // DELETE spec adds no columns.
            SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
            foreach (SqlMergeOpSpec spec in mergeOpSpec)
            {
                if (spec is SqlMergeUpdateSpec)
                {
                    columns.AddAll(((SqlMergeUpdateSpec)spec).GetUpdateColumns());
                }
                else if (spec is SqlMergeInsertSpec)
                {
                    columns.AddAll(((SqlMergeInsertSpec)spec).GetInsertColumns());
                }
            }
            return columns;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            // Visits the statement, then the target, the source and the ON condition, in that
            // order, skipping any that are null.
            visitor.Visit(this);
            if (table != null)
            {
                table.Accept(visitor);
            }
            if (sourceTable != null)
            {
                sourceTable.Accept(visitor);
            }
            if (condition != null)
            {
                condition.Accept(visitor);
            }
        }

        public override object Clone()
        {
            // The copy starts with no dialect. Copy fills in the rest from this statement.
            SqlMergeStatement copy = new SqlMergeStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            SqlMergeStatement other = (SqlMergeStatement)obj;
            sourceTable = other.sourceTable == null ? null : (SqlTable)other.sourceTable.Clone();
            condition = other.condition == null ? null : (SqlConditionNode)other.condition.Clone();
            mergeOpSpec = new SqlCollection<SqlMergeOpSpec>(other.mergeOpSpec);
        }
    }
}
