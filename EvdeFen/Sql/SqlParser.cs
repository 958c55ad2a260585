using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Parses one SQL statement into its tree, binds @parameters, and hands the statement out by
    /// kind. A parser built from a tree keeps the SQL text the tree writes back to.
    /// </summary>
    public class SqlParser : ISqlCloneable
    {
        // The providers share this engine, so a dialect is registered for the assembly that registers
        // it and read with for the Parse calls that assembly makes: one provider's dialect never reads
        // another's SQL.
        private static readonly Dictionary<Assembly, Dialect> registeredDialects = new Dictionary<Assembly, Dialect>();

        private string original;
        private SqlStatement statement;
        private StatementType statementType;

        /// <summary>
        /// The error of a parse that failed, for callers that check it after Parse; a syntax error is
        /// thrown by Parse itself, so a parser that exists holds none.
        /// </summary>
        public Exception failedParseException;

        /// <summary>
        /// Inlining would change which method counts as the caller, so GetCallingAssembly could
        /// name another assembly and read with its dialect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SqlParser(string sql)
            : this(sql, RegisteredDialect(Assembly.GetCallingAssembly()))
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SqlParser(string sql, Dialect dialect)
        {
            original = sql;
            SqlTokenizer tokenizer = new SqlTokenizer(sql);
            // A null dialect falls back to the one the calling assembly registered, else the
            // default.
            statement = ParseStatement(tokenizer, dialect ?? RegisteredDialect(Assembly.GetCallingAssembly()));
            // One trailing ";" is accepted; "SELECT 1;;" still fails, because the second ";" is
            // text after the statement.
            if (tokenizer.LookaheadToken2().Equals(";"))
            {
                tokenizer.NextToken();
            }
            if (!tokenizer.EOF())
            {
                throw tokenizer.MalformedSql("Unexpected text after the end of the statement.");
            }
            statementType = TypeOf(statement);
        }

        public SqlParser(SqlStatement statement)
        {
            this.statement = statement;
            statementType = TypeOf(statement);
            // The text is rebuilt from the tree, so it is the builder's output, not any text the
            // tree came from.
            original = SqlBuilder.CreateBuilder(statement.GetDialectProcessor()).Build(statement);
        }

        /// <summary>
        /// Holds text the engine does not read (passed to the source as written) with the given
        /// kind, and an optional tree for it.
        /// </summary>
        public SqlParser(string sql, SqlStatement statement, StatementType statementType)
        {
            // Nothing is parsed here; the statement may be null, as it is for the failed tail of
            // ParseAll.
            original = sql;
            this.statement = statement;
            this.statementType = statementType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SqlParser Parse(string sql)
        {
            return new SqlParser(sql, RegisteredDialect(Assembly.GetCallingAssembly()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SqlParser Parse(string sql, Dialect dialect)
        {
            return new SqlParser(sql, dialect ?? RegisteredDialect(Assembly.GetCallingAssembly()));
        }

        /// <summary>
        /// Parses a script of statements separated by ";".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SqlParser[] ParseAll(string sql)
        {
            List<SqlParser> parsers = new List<SqlParser>();
            SqlTokenizer tokenizer = new SqlTokenizer(sql);
            // The dialect is resolved once and read with for every statement of the script.
            Dialect dialect = RegisteredDialect(Assembly.GetCallingAssembly());
            while (!tokenizer.EOF())
            {
                // Empty statements are skipped, so "A;;B" gives two parsers.
                if (tokenizer.LookaheadToken2().Equals(";"))
                {
                    tokenizer.NextToken();
                    continue;
                }
                int start = tokenizer.CurrentPosition();
                SqlStatement statement;
                try
                {
                    statement = ParseStatement(tokenizer, dialect);
                    // A statement must end at ";" or at the end of the text.
                    if (!tokenizer.EOF() && !tokenizer.LookaheadToken2().Equals(";"))
                    {
                        throw tokenizer.MalformedSql("Expected ';' between statements.");
                    }
                }
                catch (SqlSyntaxException e)
                {
                    // The rest of the text, which the engine cannot read, is kept with its failure.
                    SqlParser failed = new SqlParser(sql.Substring(start).Trim(), null, StatementType.UNKNOWN);
                    failed.failedParseException = e;
                    parsers.Add(failed);
                    // Parsing stops at the first failure, so statements after it are not returned
                    // on their own.
                    break;
                }
                string text = sql.Substring(start, tokenizer.CurrentPosition() - start).Trim();
                parsers.Add(new SqlParser(text, statement, TypeOf(statement)));
            }
            return parsers.ToArray();
        }

        /// <summary>
        /// Sets the dialect that later Parse calls of the calling assembly read with when they name none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterDialectProcessor(Dialect dialect)
        {
            // The dictionary is shared by every caller and is not safe for concurrent writes.
            // Registering again replaces the earlier dialect.
            Assembly caller = Assembly.GetCallingAssembly();
            lock (registeredDialects)
            {
                registeredDialects[caller] = dialect;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dialect GetRegisteredDialect()
        {
            Assembly caller = Assembly.GetCallingAssembly();
            lock (registeredDialects)
            {
                Dialect dialect;
                // Returns null when the caller registered nothing, where RegisteredDialect falls
                // back to the default.
                return registeredDialects.TryGetValue(caller, out dialect) ? dialect : null;
            }
        }

        /// <summary>
        /// The dialect an assembly registered, else the default one.
        /// </summary>
        private static Dialect RegisteredDialect(Assembly caller)
        {
            lock (registeredDialects)
            {
                Dialect dialect;
                // A registered null counts as none.
                return registeredDialects.TryGetValue(caller, out dialect) && dialect != null ? dialect : Dialect.Default;
            }
        }

        /// <summary>
        /// The kind of a statement, including those whose classes do not report one.
        /// </summary>
        private static StatementType TypeOf(SqlStatement statement)
        {
            if (statement is SqlGetDeletedStatement)
            {
                return StatementType.GETDELETED;
            }
            if (statement is SqlKillStatement)
            {
                return StatementType.KILL;
            }
            // LOAD is tested before MEMORYQUERY, so a statement of both kinds reads as LOAD.
            if (statement is SqlLoadMemoryQueryStatement || statement is SqlLoadFolderStatement)
            {
                return StatementType.LOAD;
            }
            if (statement is SqlMemoryQueryStatement)
            {
                return StatementType.MEMORYQUERY;
            }
            return statement.GetStatementType();
        }

        private static SqlStatement ParseStatement(SqlTokenizer tokenizer, Dialect dialect)
        {
            // The dialect reads first; a non-null result wins over the standard grammar for any
            // verb, and null falls through to it.
            SqlStatement custom = dialect.Parse(tokenizer);
            SqlStatement statement = custom ?? ParseStandard(tokenizer, dialect);
            // The tokenizer's parameters are used only when the statement collected none of its
            // own; the two lists are never merged.
            if (statement.GetParameterList().Size() == 0 && tokenizer.GetParameters().Size() > 0)
            {
                statement.SetParameterList(tokenizer.GetParameters());
            }
            return statement;
        }

        private static SqlStatement ParseStandard(SqlTokenizer tokenizer, Dialect dialect)
        {
            SqlToken first = tokenizer.LookaheadToken2();
            if (first.IsEmpty())
            {
                throw tokenizer.MalformedSql("The statement is empty.");
            }
            // A leading "(" always starts a query.
            if (first.Equals("SELECT") || first.Equals("WITH") || first.Equals("("))
            {
                return ParseQueryExpression(tokenizer, dialect);
            }
            if (first.Equals("INSERT"))
            {
                return new SqlInsertStatement(tokenizer, dialect);
            }
            if (first.Equals("UPSERT"))
            {
                return new SqlUpsertStatement(tokenizer, dialect);
            }
            if (first.Equals("UPDATE"))
            {
                return new SqlUpdateStatement(tokenizer, dialect);
            }
            if (first.Equals("DELETE"))
            {
                return new SqlDeleteStatement(tokenizer, dialect);
            }
            if (first.Equals("EXEC") || first.Equals("EXECUTE"))
            {
                return new SqlExecStatement(tokenizer, dialect);
            }
            if (first.Equals("CALL"))
            {
                return new SqlCallSPStatement(tokenizer, dialect);
            }
            if (first.Equals("CREATE"))
            {
                // The verb alone does not tell a view from a table, so the words after it are
                // peeked.
                if (IsViewAhead(tokenizer))
                {
                    return new SqlCreateViewStatement(tokenizer, dialect);
                }
                return new SqlCreateTableStatement(tokenizer, dialect);
            }
            if (first.Equals("DROP"))
            {
                return new SqlDropStatement(tokenizer, dialect);
            }
            if (first.Equals("ALTER"))
            {
                if (IsViewAhead(tokenizer))
                {
                    return new SqlAlterViewStatement(tokenizer, dialect);
                }
                return new SqlAlterTableStatement(tokenizer, dialect);
            }
            if (first.Equals("CACHE"))
            {
                return new SqlCacheStatement(tokenizer, dialect);
            }
            if (first.Equals("REPLICATE"))
            {
                return new SqlReplicateStatement(tokenizer, dialect);
            }
            if (first.Equals("GETDELETED"))
            {
                return new SqlGetDeletedStatement(tokenizer, dialect);
            }
            if (first.Equals("MERGE"))
            {
                return new SqlMergeStatement(tokenizer, dialect);
            }
            if (first.Equals("KILL"))
            {
                return new SqlKillStatement(tokenizer, dialect);
            }
            throw tokenizer.MalformedSql("Unknown statement '" + first + "'.");
        }

        /// <summary>
        /// Whether the verb read next is followed by VIEW or LOCAL VIEW.
        /// </summary>
        private static bool IsViewAhead(SqlTokenizer tokenizer)
        {
            int start = tokenizer.CurrentPosition();
            tokenizer.NextToken();
            if (tokenizer.LookaheadToken2().Equals("LOCAL"))
            {
                tokenizer.NextToken();
            }
            bool view = tokenizer.LookaheadToken2().Equals("VIEW");
            // The position is restored so the statement's constructor reads from the verb.
            tokenizer.Backtrack(start);
            return view;
        }

        /// <summary>
        /// [WITH name AS (query), ...] query [UNION [ALL] | EXCEPT | INTERSECT | MINUS query]...
        /// [ORDER BY ...] [LIMIT/OFFSET]; a query may stand in parentheses.
        /// </summary>
        public static SqlQueryStatement ParseQueryExpression(SqlTokenizer tokenizer, Dialect dialect)
        {
            SqlCollection<SqlTable> with = new SqlCollection<SqlTable>();
            if (tokenizer.LookaheadToken2().Equals("WITH"))
            {
                tokenizer.NextToken();
                do
                {
                    // The dialect may be null here because this method is public; the default then
                    // names the CTE.
                    string name = (dialect ?? Dialect.Default).ParseIdentifierName(tokenizer.NextIdentifier());
                    tokenizer.EnsureNextToken("AS");
                    tokenizer.EnsureNextToken("(");
                    // The CTE body is a full query expression, with its own WITH, set operators
                    // and ORDER BY.
                    SqlQueryStatement cte = ParseQueryExpression(tokenizer, dialect);
                    tokenizer.EnsureNextToken(")");
                    with.Add(new SqlTable(cte, name, name));
                }
                while (ReservedNames.SkipComma(tokenizer));
            }
            // Set operators bind left to right with equal rank: A UNION B INTERSECT C reads as (A
            // UNION B) INTERSECT C.
            SqlQueryStatement result = ParseQueryTerm(tokenizer, dialect);
            while (true)
            {
                SqlToken token = tokenizer.LookaheadToken2();
                UnionType type;
                if (token.Equals("UNION"))
                {
                    tokenizer.NextToken();
                    type = UnionType.UNION;
                    if (tokenizer.LookaheadToken2().Equals("ALL"))
                    {
                        tokenizer.NextToken();
                        type = UnionType.UNION_ALL;
                    }
                    else if (tokenizer.LookaheadToken2().Equals("DISTINCT"))
                    {
                        // UNION DISTINCT reads as plain UNION.
                        tokenizer.NextToken();
                    }
                }
                else if (token.Equals("EXCEPT") || token.Equals("MINUS"))
                {
                    tokenizer.NextToken();
                    type = UnionType.EXCEPT;
                }
                else if (token.Equals("INTERSECT"))
                {
                    tokenizer.NextToken();
                    type = UnionType.INTERSECT;
                }
                else
                {
                    break;
                }
                result = new SqlSelectUnionStatement(result, type, ParseQueryTerm(tokenizer, dialect), dialect);
            }
            // ORDER BY and LIMIT/OFFSET apply to the whole compound result, not to its last term;
            // a parenthesized term keeps its own.
            ReservedNames.ParseOrderBy(result, tokenizer);
            ReservedNames.ParseLimitOffset(result, tokenizer);
            // The WITH clause is attached only when present, to the outermost query.
            if (with.Size() > 0)
            {
                result.SetWithClause(with);
            }
            return result;
        }

        private static SqlQueryStatement ParseQueryTerm(SqlTokenizer tokenizer, Dialect dialect)
        {
            if (tokenizer.LookaheadToken2().Equals("("))
            {
                tokenizer.NextToken();
                SqlQueryStatement inner = ParseQueryExpression(tokenizer, dialect);
                tokenizer.EnsureNextToken(")");
                return inner;
            }
            SqlSelectStatement select = new SqlSelectStatement(dialect);
            ReservedNames.ParseSelectCore(select, tokenizer);
            return select;
        }

        /// <summary>
        /// Gives each parameter of the statement its value: named parameters (@p, :p) by name,
        /// with or without the prefix and in any case; "?" by position. A parameter the
        /// collection does not hold is an error.
        /// </summary>
        public void BindParameters(QueryParameterCollection parameters)
        {
            // Only "?" parameters advance the position; named parameters never shift it.
            int position = 0;
            foreach (SqlValueExpression parameter in statement.GetParameterList())
            {
                if (!parameter.IsParameter())
                {
                    continue;
                }
                QueryParameter value;
                if (parameter.IsAnonymousParameter())
                {
                    // A "?" beyond the end of the collection, like a null collection, gets no
                    // value and fails below.
                    value = parameters != null && position < parameters.Size() ? parameters.Get(position) : null;
                    position++;
                }
                else
                {
                    value = parameters == null ? null : parameters.Get(parameter.GetParameterName());
                }
                if (value == null)
                {
                    throw new DataAccessException("SqlParser", "No value was given for parameter " + parameter.GetParameterName() + ".");
                }
                // A new value is set on every call, so binding again replaces the earlier one.
                parameter.SetValue(new SqlValue(value.GetDataType(), value.GetValue(), null));
            }
        }

        /// <summary>
        /// Runs the normalization rules the option enables on the parsed statement; with no
        /// option, those the connection configures (DbOptions.NormalizationOptions), else the
        /// defaults. The engine carries the OperationExpression, Criteria, MinimizeCriteria,
        /// FormulaAlias and ResolveTableAlias rules; the other options name rules of the parts'
        /// own normalizers (003's SqlNormalizer, 013's NormalizationPipeline).
        /// </summary>
        public static void Normalize(SqlParser parser, IDataConnection connection, NormalizationOption option)
        {
            if (option == null)
            {
                // With no connection the default rules are used.
                object configured = connection == null ? null : connection.GetDbOption(DbOptions.NormalizationOptions);
                string[] names = configured is string ? ((string)configured).Split(',')
                    : configured is object[] ? Array.ConvertAll((object[])configured, Convert.ToString)
                    : NormalizationOption.DEFAULT_NORMALIZATIONS;
                // A configured NormalizationOption is used as it is, and the names are then
                // ignored.
                option = configured as NormalizationOption ?? NormalizationOption.BuildNormalizationOption(names);
            }
            // The connection supplies metadata only if it implements IDataMetadata; otherwise the
            // rules get null.
            parser.Normalize(option, connection as IDataMetadata);
        }

        public void Normalize(NormalizationOption option, IDataMetadata metadata)
        {
            // A parser holding text the engine did not read has no statement and is left
            // unchanged.
            if (statement == null || option == null)
            {
                return;
            }
            // The rules run in the order the parts' normalizers give them; each sees the statement
            // as the one before left it. A query must name columns, and all but FormulaAlias and
            // OperationExpression (which also takes UPDATE) a table.
            bool query = statement is SqlQueryStatement && statement.GetColumns().Size() > 0;
            bool withTable = query && statement.GetTable() != null;
            if (option.NormalizeOperationExpression() && (statement is SqlQueryStatement || statement is SqlUpdateStatement))
            {
                new OperationExpressionModifier().Modify(this);
            }
            if (option.NormalizeCriteria() && withTable)
            {
                new CriteriaModifier().Modify(this);
            }
            if (option.NormalizeMinimizeCriteria() && withTable)
            {
                new MinimizeCriteriaModifier().Modify(this);
            }
            if (option.NormalizeFormulaAlias() && query)
            {
                new FormulaAliasModifier().Modify(this);
            }
            // Table aliases are resolved last and for every statement kind.
            if (option.NormalizeResolveTableAlias())
            {
                new TableAliasResolver().Modify(this);
            }
        }

        public Exception GetFailedParseException()
        {
            return failedParseException;
        }

        public string GetOriginal()
        {
            return original;
        }

        public SqlStatement GetStatement()
        {
            return statement;
        }

        public StatementType GetStatementType()
        {
            return statementType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dialect GetDialectProcessor()
        {
            // With no statement, the calling assembly's registered dialect is returned; NoInlining
            // keeps that caller the real one.
            return statement == null ? RegisteredDialect(Assembly.GetCallingAssembly()) : statement.GetDialectProcessor();
        }

        /// <summary>
        /// Compound queries built from set operators are returned here as well.
        /// </summary>
        public SqlQueryStatement GetSelect()
        {
            return statement as SqlQueryStatement;
        }

        public SqlInsertStatement GetInsert()
        {
            return statement as SqlInsertStatement;
        }

        public SqlUpsertStatement GetUpsert()
        {
            return statement as SqlUpsertStatement;
        }

        public SqlUpdateStatement GetUpdate()
        {
            return statement as SqlUpdateStatement;
        }

        public SqlDeleteStatement GetDelete()
        {
            return statement as SqlDeleteStatement;
        }

        public SqlExecStatement GetExec()
        {
            return statement as SqlExecStatement;
        }

        public SqlCallSPStatement GetCallable()
        {
            return statement as SqlCallSPStatement;
        }

        public SqlCreateTableStatement GetCreateTable()
        {
            return statement as SqlCreateTableStatement;
        }

        public SqlCreateViewStatement GetCreateView()
        {
            return statement as SqlCreateViewStatement;
        }

        public SqlAlterViewStatement GetAlterView()
        {
            return statement as SqlAlterViewStatement;
        }

        public SqlDropStatement GetDrop()
        {
            return statement as SqlDropStatement;
        }

        public SqlAlterTableStatement GetAlterTable()
        {
            return statement as SqlAlterTableStatement;
        }

        public SqlCacheStatement GetCache()
        {
            return statement as SqlCacheStatement;
        }

        public SqlReplicateStatement GetReplicate()
        {
            return statement as SqlReplicateStatement;
        }

        public SqlSelectIntoStatement GetSelectInto()
        {
            return statement as SqlSelectIntoStatement;
        }

        public SqlMergeStatement GetMerge()
        {
            return statement as SqlMergeStatement;
        }

        public SqlGetDeletedStatement GetGetDeleted()
        {
            return statement as SqlGetDeletedStatement;
        }

        public SqlLoadMemoryQueryStatement GetLoadMemoryQuery()
        {
            return statement as SqlLoadMemoryQueryStatement;
        }

        public SqlMemoryQueryStatement GetMemoryQuery()
        {
            return statement as SqlMemoryQueryStatement;
        }

        public bool IsStoredProcedure()
        {
            return statement is SqlExecStatement || statement is SqlCallSPStatement;
        }

        public object Clone()
        {
            // The text and kind are kept as they are, with no parse and no rebuild.
            return new SqlParser(original, statement == null ? null : (SqlStatement)statement.Clone(), statementType);
        }

        /// <summary>
        /// The statement written back through its dialect.
        /// </summary>
        public override string ToString()
        {
            // The text is rebuilt on every call, so it can differ from GetOriginal; with no
            // statement the stored text is returned.
            return statement == null ? original : SqlBuilder.CreateBuilder(statement.GetDialectProcessor()).Build(statement);
        }
    }
}
