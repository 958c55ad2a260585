namespace EvdeFen.Sql
{
    /// <summary>
    /// REPLICATE [target] [WITH options] query, or REPLICATE table [, table...] to copy whole
    /// source tables (the included tables).
    /// </summary>
    public class SqlReplicateStatement : SqlCacheStatement
    {
        private SqlCollection<SqlTable> includedTables = new SqlCollection<SqlTable>();

        public SqlReplicateStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlReplicateStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            // Steps past the REPLICATE keyword. The position after it is saved so the name check
            // below can be undone.
            tokenizer.NextToken();
            int start = tokenizer.CurrentPosition();
            SqlToken next = tokenizer.LookaheadToken2();
            // Only a token other than SELECT, WITH or "(" can start the table-name form. Anything
            // else goes straight to the cache body.
            if (!next.Equals("SELECT") && !next.Equals("WITH") && !next.Equals("("))
            {
                SqlTable first = ReservedNames.ParseObjectName(tokenizer, dialectProcessor);
                // A comma after the first name means the table-list form. Every name is recorded,
                // the first becomes the statement's table, and no cache body is parsed.
                if (tokenizer.LookaheadToken2().Equals(","))
                {
                    includedTables.Add(first);
                    while (ReservedNames.SkipComma(tokenizer))
                    {
                        includedTables.Add(ReservedNames.ParseObjectName(tokenizer, dialectProcessor));
                    }
                    SetTable(first);
                    return;
                }
                // A lone name followed by the end or ";" is also recorded as an included table.
                // The tokenizer is still rewound, so ParseCacheBody reads from the name onward.
                if (tokenizer.EOF() || tokenizer.LookaheadToken2().Equals(";"))
                {
                    includedTables.Add(first);
                }
                tokenizer.Backtrack(start);
            }
            ParseCacheBody(tokenizer, dialectProcessor);
        }

        public override StatementType GetStatementType()
        {
            return StatementType.REPLICATE;
        }

        public SqlCollection<SqlTable> GetIncludedTables()
        {
            return includedTables;
        }

        public void SetIncludedTables(SqlCollection<SqlTable> tables)
        {
            includedTables = tables ?? new SqlCollection<SqlTable>();
            // The first included table becomes the statement's table only when none is set yet. An
            // existing table is kept.
            if (table == null && includedTables.Size() > 0)
            {
                SetTable(includedTables.Get(0));
            }
        }

        public override object Clone()
        {
            SqlReplicateStatement copy = new SqlReplicateStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            includedTables = (SqlCollection<SqlTable>)((SqlReplicateStatement)obj).includedTables.Clone();
        }
    }
}
