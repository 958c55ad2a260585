using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// CACHE statements:
    ///   CACHE [SCHEMA ONLY] [target] [WITH option [= value], ...] {query | source table}
    ///   CACHE RENAME table TO newName
    ///   CACHE {BEGIN | COMMIT | ROLLBACK} TRANSACTION id
    /// Flag options: TRUNCATE, DROPEXISTING, KEEPSCHEMA, SCHEMAONLY; TRANSACTION = 'id' runs the
    /// cache inside that transaction. GetTable is the target when one is named, else the source.
    /// </summary>
    public class SqlCacheStatement : SqlStatement
    {
        protected SqlStatement cacheStatement;
        protected SqlCollection<SqlCacheOption> options = new SqlCollection<SqlCacheOption>();
        protected bool hasTarget;
        private string newTableName;
        private string transactionAction;
        private string transactionId;
        private bool schemaOnly;

        public SqlCacheStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlCacheStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            // Consumes the first token without checking it, so the tokenizer must stand on the
            // statement's opening keyword.
            tokenizer.NextToken();
            // Peeks only. The RENAME branch consumes the keyword itself on the next line.
            SqlToken next = tokenizer.LookaheadToken2();
            if (next.Equals("RENAME"))
            {
                tokenizer.NextToken();
                SetTable(ReservedNames.ParseObjectName(tokenizer, dialectProcessor));
                tokenizer.EnsureNextToken("TO");
                newTableName = GetDialectProcessor().ParseIdentifierName(tokenizer.NextIdentifier());
                return;
            }
            if (next.Equals("BEGIN") || next.Equals("COMMIT") || next.Equals("ROLLBACK"))
            {
                // Stored upper-case because IsOpenTransaction and the two checks after it compare
                // with exact ==.
                transactionAction = tokenizer.NextToken().Value.ToUpperInvariant();
                tokenizer.EnsureNextToken("TRANSACTION");
                // The id is kept as the raw token value and is not parsed as an identifier.
                transactionId = tokenizer.NextToken().Value;
                return;
            }
            ParseCacheBody(tokenizer, dialectProcessor);
        }

        protected void ParseCacheBody(SqlTokenizer tokenizer, Dialect dialectProcessor)
        {
            // SCHEMA ONLY is accepted only before the target name.
            if (tokenizer.LookaheadToken2().Equals("SCHEMA"))
            {
                tokenizer.NextToken();
                tokenizer.EnsureNextToken("ONLY");
                schemaOnly = true;
            }
            SqlTable named = null;
            SqlToken next = tokenizer.LookaheadToken2();
            // A name is parsed only when the next token cannot start a query: SELECT, WITH (a CTE)
            // or an opening parenthesis.
            if (!next.Equals("SELECT") && !next.Equals("WITH") && !next.Equals("("))
            {
                named = ReservedNames.ParseObjectName(tokenizer, dialectProcessor);
            }
            // WITH after the name can begin either options or a CTE. IsQueryStart tells them
            // apart, so "WITH TRUNCATE" is read as options and "WITH c AS (...)" as a query.
            if (tokenizer.LookaheadToken2().Equals("WITH") && !IsQueryStart(tokenizer))
            {
                tokenizer.NextToken();
                options = ReservedNames.ParseCacheOptions(tokenizer, this);
            }
            // No query follows, so "CACHE t" caches the whole table through a generated SELECT *
            // FROM t. Source and table are the same here, and hasTarget stays false.
            if (tokenizer.EOF() || tokenizer.LookaheadToken2().Equals(";"))
            {
                if (named == null)
                {
                    throw tokenizer.MalformedSql("Expected a query or a table name to cache.");
                }
                SqlSelectStatement select = new SqlSelectStatement(dialectProcessor);
                SqlCollection<SqlColumn> all = new SqlCollection<SqlColumn>();
                all.Add(new SqlWildcardColumn());
                select.SetColumns(all);
                select.SetTable(named);
                cacheStatement = select;
                SetTable(named);
                return;
            }
            // When a query follows, a named table is the target. Otherwise the table is taken from
            // the query.
            hasTarget = named != null;
            cacheStatement = SqlParser.ParseQueryExpression(tokenizer, dialectProcessor);
            SetTable(named ?? cacheStatement.GetTable());
        }

        /// <summary>
        /// Looks two tokens ahead: "WITH name AS" marks a CTE. The position is restored, so the
        /// caller consumes nothing.
        /// </summary>
        private static bool IsQueryStart(SqlTokenizer tokenizer)
        {
            int start = tokenizer.CurrentPosition();
            tokenizer.NextToken();
            tokenizer.NextToken();
            bool cte = tokenizer.LookaheadToken2().Equals("AS");
            tokenizer.Backtrack(start);
            return cte;
        }

        public override StatementType GetStatementType()
        {
            return StatementType.CACHE;
        }

        public SqlStatement GetCacheStatement()
        {
            return cacheStatement;
        }

        public void SetCacheStatement(SqlStatement statement)
        {
            cacheStatement = statement;
        }

        public bool HasTarget()
        {
            return hasTarget;
        }

        public void SetTarget(SqlTable target)
        {
            SetTable(target);
            hasTarget = target != null;
        }

        public SqlCollection<SqlCacheOption> GetOptions()
        {
            return options;
        }

        public void SetOptions(SqlCollection<SqlCacheOption> options)
        {
            // Null becomes an empty list, so FindOption can always loop.
            this.options = options ?? new SqlCollection<SqlCacheOption>();
        }

        public string GetNewTableName()
        {
            return newTableName;
        }

        public bool IsRenameStatement()
        {
            // Only the RENAME branch (or Copy) sets newTableName.
            return newTableName != null;
        }

        public bool IsTransactionStatement()
        {
            return transactionAction != null;
        }

        public bool IsOpenTransaction()
        {
            return transactionAction == "BEGIN";
        }

        public bool IsCommitTransaction()
        {
            return transactionAction == "COMMIT";
        }

        public bool IsRollbackTransaction()
        {
            return transactionAction == "ROLLBACK";
        }

        public string GetTransactionAction()
        {
            return transactionAction;
        }

        /// <summary>
        /// The transaction of a BEGIN/COMMIT/ROLLBACK statement, or the TRANSACTION option of a
        /// cache statement; null when there is none.
        /// </summary>
        public string GetTransactionId()
        {
            // The id of a BEGIN/COMMIT/ROLLBACK statement wins over a TRANSACTION option.
            if (transactionId != null)
            {
                return transactionId;
            }
            SqlCacheOption option = FindOption("TRANSACTION");
            return option == null || option.GetOpValue() == null ? null : option.GetOpValue().Evaluate().GetValueAsString();
        }

        public bool IsSchemaOnly()
        {
            // The SCHEMA ONLY prefix and the SCHEMAONLY option mean the same.
            return schemaOnly || FindOption("SCHEMAONLY") != null;
        }

        public bool IsTruncate()
        {
            return FindOption("TRUNCATE") != null;
        }

        public bool IsDropExisting()
        {
            return FindOption("DROPEXISTING") != null;
        }

        public bool IsKeepSchema()
        {
            return FindOption("KEEPSCHEMA") != null;
        }

        private SqlCacheOption FindOption(string name)
        {
            foreach (SqlCacheOption option in options)
            {
                // Names match in any case. With duplicate options, the first one wins.
                if (string.Equals(option.GetOpName(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return option;
                }
            }
            return null;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            if (cacheStatement != null)
            {
                cacheStatement.Accept(visitor);
            }
        }

        public override object Clone()
        {
            SqlCacheStatement copy = new SqlCacheStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            SqlCacheStatement other = (SqlCacheStatement)obj;
            // The query is cloned so the copy's query can be changed without touching the source.
            cacheStatement = other.cacheStatement == null ? null : (SqlStatement)other.cacheStatement.Clone();
            options = (SqlCollection<SqlCacheOption>)other.options.Clone();
            hasTarget = other.hasTarget;
            newTableName = other.newTableName;
            transactionAction = other.transactionAction;
            transactionId = other.transactionId;
            schemaOnly = other.schemaOnly;
        }
    }
}
