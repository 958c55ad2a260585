/*
 * Resolves the columns of a parsed SQL statement to column metadata and hands each resolved column
 * to a ColumnVisitor. VisitColumn is the entry point. It finds a column's table through a
 * TableList built on first use, loads that table's columns through GetColumnList and
 * GetTableColumns, and keeps them in a TableColumnCache. Derived tables and scalar subqueries are
 * resolved by child analyzers from CreateChild, which share the connection and the column cache,
 * so a table's columns are fetched once across the analyzer tree. Lookups by alias, column name or
 * table go through MatchableList, which tries one comparison and then a second unless ExactMatch
 * is set.
 */
using EvdeFen.Sql;
using System.Collections.Generic;
using DevOpsConnector;

namespace DevOpsConnector
{
    internal sealed class StatementAnalyzer
    {
        private IDataConnection connection = null;
        private SqlStatement statement = null;
        /// <summary>
        /// Every constructor sets this to 0, so the TableList and ColumnList built from it take the
        /// two-pass search in MatchableList.ToTypedArray.
        /// </summary>
        private int matchFlags = 0;
        private ColumnMetaReader metaReader = null;
        private FormulaEvaluationContext evaluationContext = null;
        private StatementAnalyzer parent = null;
        /// <summary>
        /// Child analyzers share this cache by reference; SetStatement gives only this analyzer a
        /// new, empty cache.
        /// </summary>
        private TableColumnCache columnCache = null;
        /// <summary>
        /// Built by GetTableList on first use and reset to null by SetStatement, so a new statement
        /// collects its own tables.
        /// </summary>
        private TableList tableList;

        /// <summary>
        /// MatchableList.ToTypedArray tests only the ExactMatch bit, so flags of 0 and IgnoreCase
        /// both lead to the two-pass search.
        /// </summary>
        public static class AnalyzeFlags
        {
            public static readonly int ExactMatch = 1;
            public static readonly int IgnoreCase = 2;
        }

        public StatementAnalyzer(IDataConnection a, SqlStatement b)
        {
            connection = a;
            this.statement = b;
            columnCache = new TableColumnCache();
            matchFlags = 0;
        }

        private StatementAnalyzer()
        {
            columnCache = new TableColumnCache();
            matchFlags = 0;
        }

        public SqlStatement GetStatement()
        {
            return this.statement;
        }

        /// <summary>
        /// Replacing the statement drops the cached tables and columns. Child analyzers set the
        /// statement field directly instead, which is enough because a child starts with no table
        /// list.
        /// </summary>
        public void SetStatement(SqlStatement a)
        {
            statement = a;
            columnCache = new TableColumnCache();
            tableList = null;
        }

        /// <summary>
        /// Reports ColumnInfo values to b.Q according to the kind of column. A wildcard expands
        /// into the columns of one table, or of every table in FROM and the joins. A named column
        /// is looked up by name. Formulas, constants and operations get a synthesized ColumnInfo. A
        /// subquery column takes the single column of its subquery. Any other kind throws.
        /// </summary>
        public void VisitColumn(SqlColumn a, ColumnVisitor b)
        {
            if(a is SqlWildcardColumn)
            {
                SqlTable c = a.GetTable();
                if(c == null)
                {
                    // An unqualified *, as in SELECT * FROM A JOIN B, reports all of A's columns
                    // and then all of B's, in table-list order.
                    TableList d = GetTableList();
                    for(int f = 0; f < d.GetCount2(); ++f)
                    {
                        SqlTable g = d.RemoveAtPosition(f);
                        ColumnList e = GetColumnList(g, true);
                        foreach(ColumnInfo i in e)
                        {
                            b.Q(this.GetMetaReader(), g, a, i);
                        }
                    }
                }else
                {
                    TableList d = GetTableList();
                    // A qualified wildcard such as t.* finds its table by the alias t.
                    SqlTable f = d.ToTypedArray(c.GetAlias());
                    ColumnList e = GetColumnList(f, true);
                    foreach(ColumnInfo g in e)
                    {
                        b.Q(this.GetMetaReader(), f, a, g);
                    }
                }
            }else if(a is SqlGeneralColumn)
            {
                // A column with no table qualifier resolves to the statement's own table through
                // FindTable.
                SqlTable c = this.FindTable(a.GetTable() == null ? null : a.GetTable().GetAlias());
                ColumnList d = GetColumnList(c, false);
                ColumnInfo e = d.ToTypedArray(a.GetColumnName());
                if(e == null)
                {
                    // The visitor's K may set isHandled[0] to suppress the exception. In that case
                    // b.Q is still called, with a null ColumnInfo.
                    bool[] isHandled = {false};
                    DataAccessException ex = MessageFormatter.I("COLUMN_NOT_FOUND", "Unable to find the column '{0}' in the table '{1}'.", a.GetColumnName(), c.GetFullName());
                    b.K(this.GetMetaReader(), c, a, ex, isHandled);
                    if(!isHandled[0])
                    {
                        throw ex;
                    }
                }
                b.Q(this.GetMetaReader(), c, a, e);
            }
            else if (a is SqlFormulaColumn || a is SqlConstantColumn || a is SqlOperationColumn)
            {
                IFormula f = ((DevOpsConnection)connection).GetFormulaBuilder().Build(a);
                FormulaEvaluationContext c = GetEvaluationContext();
                ResultDataType g = f.GetResultDataType(c);
                // The synthesized column has no table and an ordinal of -1. Its data type, size,
                // precision and scale come from the formula's result type, evaluated in this
                // analyzer's context.
                ColumnInfo e = new ColumnInfo(-1, null, null, null, null, a.GetColumnName(), a.GetAlias(), g.DataType, -1, g.ColumnSize, g.Precision, g.Scale, false, false, false, true, true, false, false, null, null, null);
                b.Q(this.GetMetaReader(), null, a, e);
            }else if(a is SqlSubQueryColumn)
            {
                SqlSubQueryExpression f = (SqlSubQueryExpression)((SqlSubQueryColumn) a).GetExpr();
                StatementAnalyzer c = CreateChild();
                c.statement = f.GetQuery();
                ItemList<MetaInfo> d = c.GetMetaReader().GetColumnMetaInfos();
                ColumnInfo g;
                // Exactly one column is required. A subquery with no metadata, zero columns or
                // several columns throws.
                if(d != null && (d.GetCount() == 1))
                {
                    g = d.ItemAt(0);
                }
                else
                {
                    throw MessageFormatter.I("StatementAnalyze", "Unable to find the sub query column '{0}' in the table.", a.GetColumnName());
                }
                b.Q(this.GetMetaReader(), null, a, g);
            }else
            {
                throw MessageFormatter.I("StatementAnalyze", "Not Support the column type.");
            }
        }

        /// <summary>
        /// Wraps b in a TableVisitor, so b.xD is called once for each table of a.
        /// </summary>
        public void ApplyModifier(SqlStatement a, ColumnResolver b)
        {
            TableVisitor c = new TableVisitor(b);
            c.VisitStatement(a);
        }

        /// <summary>
        /// For a UNION the tables come from the leftmost SELECT, reached by following GetLeft until
        /// a statement is not a union. Joined tables are appended after the FROM tables. Any
        /// statement that is not a SELECT throws.
        /// </summary>
        private TableList GetTableList()
        {
            if(tableList == null)
            {
                tableList = new TableList(matchFlags);
                SqlStatement q = statement;
                if(statement is SqlSelectUnionStatement)
                {
                    while(q is SqlSelectUnionStatement)
                    {
                        q = ((SqlSelectUnionStatement) q).GetLeft();
                    }
                }
                if(q is SqlSelectStatement)
                {
                    tableList.AddRange((ICollection<SqlTable>)((SqlSelectStatement) q).GetTables());
                }
                else
                {
                    throw MessageFormatter.I("StatementAnalyze", "Not Support.");
                }
                if(q.IsJoinQuery())
                {
                    SqlCollection<SqlJoin> c = ((SqlQueryStatement) q).GetJoins();
                    for(int e = 0; e < c.Size(); ++e)
                    {
                        tableList.Add(c.Get(e).GetTable());
                    }
                }
            }
            return tableList;
        }

        /// <summary>
        /// Columns are cached per table, matched by catalog, schema and name. A later lookup of the
        /// same table reuses the first result even when b differs.
        /// </summary>
        private ColumnInfo[] GetTableColumns(SqlTable a, bool b)
        {
            ColumnInfo[] c = columnCache.Lookup(a);
            if(c == null)
            {
                // Column definitions come from TypeNameMapper.J instead of the connection only
                // when three conditions hold: b is set, yc accepts the IncludeDualTable property,
                // and TypeNameMapper.v is true. In this class b is true only for wildcard
                // expansion.
                if (b && StringUtil.yc(connection.GetConnectionProperty("IncludeDualTable"),false) && TypeNameMapper.v(a.GetCatalog(), a.GetSchema(), a.GetName()))
                {
                    c = TypeNameMapper.J(a.GetCatalog(), a.GetSchema(), a.GetName());
                }
                else
                {
                    c = connection.GetColumns(a.GetCatalog(), a.GetSchema(), a.GetName());
                }
                columnCache.Register(a, c);
            }
            return c;
        }

        /// <summary>
        /// A derived table, as in FROM (SELECT ...) x, gets its columns from a child analyzer over
        /// the subquery. They are rebuilt from the child's metadata and the table's alias. Other
        /// tables use GetTableColumns, through the nested join table when there is one.
        /// </summary>
        private ColumnList GetColumnList(SqlTable a, bool b)
        {
            ColumnList c = new ColumnList(matchFlags);
            SqlStatement d = a.GetQuery();
            if(d != null)
            {
                SqlQueryStatement e = (SqlQueryStatement) a.GetQuery();
                StatementAnalyzer f = this.CreateChild();
                f.statement = e;
                ItemList<MetaInfo> q = f.GetMetaReader().GetColumnMetaInfos();
                for(int i = 0; i < q.Count; ++i)
                {
                    MetaInfo g = q[i];
                    c.Add(new ColumnInfo(-1, null, null, a.GetAlias(), g.GetColumnAlias(), g.GetDataType(), g.GetBinaryDataType(), g.GetColumnSize(), g.GetPrecision(), g.GetScale(), false, false, false, true, true, false, false, g.GetDescription(), g.GetReference(), InfoUtilities.GetExtraInfo(g) ));
                }
            }
            else
            {
                if(a.GetNestedJoin() != null)
                {
                    c.AddRange(this.GetTableColumns(a.GetNestedJoin(), b));
                }
                else
                {
                    c.AddRange(this.GetTableColumns(a, b));
                }
            }
            return c;
        }

        /// <summary>
        /// A null alias means the statement's own table; otherwise the alias is searched in this
        /// analyzer's table list.
        /// </summary>
        private SqlTable FindTable(string a)
        {
            if(a == null)
            {
                return statement.GetTable();
            }
            StatementAnalyzer c = this;
            while(c != null)
            {
                SqlTable b = c.GetTableList().ToTypedArray(a);
                if(b != null || parent == null)
                {
                    return b;
                }
                c = parent;
            }
            return null;
        }

        /// <summary>
        /// Created once and kept across SetStatement, so it stays bound to the statement that was
        /// current at its first use.
        /// </summary>
        private FormulaEvaluationContext GetEvaluationContext()
        {
            if (evaluationContext == null)
            {
                evaluationContext = new FormulaContext(this, (DataConnection)connection, statement);
            }
            return evaluationContext;
        }

        /// <summary>
        /// Created on first use and kept for the life of the analyzer, including after
        /// SetStatement.
        /// </summary>
        private ColumnMetaReader GetMetaReader()
        {
            if(metaReader == null)
            {
                metaReader = new ColumnMetaReader(this);
            }
            return metaReader;
        }

        /// <summary>
        /// The child has no statement until the caller assigns one. It shares the connection and
        /// column cache but starts with matchFlags 0 and its own table list, meta reader and
        /// evaluation context.
        /// </summary>
        protected internal StatementAnalyzer CreateChild()
        {
            StatementAnalyzer a = new StatementAnalyzer();
            a.connection = this.connection;
            a.columnCache = this.columnCache;
            return a;
        }

        /// <summary>
        /// exactMatch is always false, so the cache's list is built with IgnoreCase and lookups use
        /// both passes.
        /// </summary>
        internal sealed class TableColumnCache
        {
            private CachedTableList tables = null;
            private bool exactMatch = false;

            public TableColumnCache()
            {
                exactMatch = false;
            }

            /// <summary>
            /// Register appends an entry even when a matching one already exists; Lookup returns
            /// the earliest match.
            /// </summary>
            public void Register(SqlTable a, ColumnInfo[] b)
            {
                if(tables == null)
                {
                    tables = new CachedTableList(exactMatch ? StatementAnalyzer.AnalyzeFlags.ExactMatch : StatementAnalyzer.AnalyzeFlags.IgnoreCase );
                }
                CachedTable c = new CachedTable();
                c.Table = a;
                c.Columns = b;
                tables.Add(c);
            }

            /// <summary>
            /// Returns null when nothing is cached yet or no entry matches, which tells
            /// GetTableColumns to fetch the columns.
            /// </summary>
            public ColumnInfo[] Lookup(SqlTable a)
            {
                ColumnInfo[] result;
                if(tables == null)
                {
                    result = null;
                }
                else
                {
                    CachedTable b = tables.ToTypedArray(a);
                    if(b != null)
                    {
                        result = b.Columns;
                    }
                    else
                    {
                        result = null;
                    }
                }
                return result;
            }
        }

        internal sealed class CachedTable
        {
            public SqlTable Table;
            public ColumnInfo[] Columns;
        }

        internal sealed class FormulaContext : FormulaEvaluationContext
        {
            private StatementAnalyzer analyzer;
            private ContextSettings settings;

            public FormulaContext(StatementAnalyzer a, DataConnection b, SqlStatement e)
            {
                this.analyzer = a;
                settings = new ContextSettings(b, e, null);
            }

            public override IDataConnection GetConnection()
            {
                return settings.GetConnection();
            }

            public override IValueConverter GetConverter()
            {
                return settings.GetConverter();
            }

            public override IValueConverter GetClientConverter()
            {
                return settings.GetClientConverter();
            }

            public override IValueComparer GetComparer()
            {
                return settings.GetComparer();
            }

            /// <summary>
            /// Formula columns report no metadata; every other column is resolved through the
            /// analyzer's meta reader.
            /// </summary>
            public override ColumnInfo GetMetadata(SqlColumn a)
            {
                ColumnInfo result;
                if(a is SqlFormulaColumn)
                {
                    //foumla 类型的!
                    result = null;
                }
                else
                {
                    result = analyzer.GetMetaReader().GetColumnMetaInfo(a);
                }
                return result;
            }

            public override IFunction GetFunction(SqlFormulaColumn a)
            {
                return settings.GetFunction(a);
            }

            public override bool GetAcceptSourceDateTimeString()
            {
                return _acceptSourceDateTimeString;
            }

            public override CacheDictionary<string, object> GetPreEvaluateValues()
            {
                return _preEvaluateValues;
            }
        }

        /// <summary>
        /// Base for lists searched by a key. Subclasses define Matches, whose third argument
        /// selects between their two comparisons.
        /// </summary>
        internal abstract class MatchableList<TItem, TKey> : ItemList<TItem> where TItem:class
        {
            protected ItemList<TItem> Items;
            protected int MatchFlags;

            protected MatchableList(int a)
            {
                MatchFlags = a;
                Items = new ItemList<TItem>();
            }

            protected abstract bool Matches(TItem p0, TKey p1, bool p2);

            /// <summary>
            /// Despite its name, this returns one matching item or null. Without ExactMatch, a pass
            /// with Matches(false) runs over all items first, then a pass with Matches(true), and
            /// the first hit wins. So an item matched by the first comparison is preferred over an
            /// earlier item matched only by the second.
            /// </summary>
            public TItem ToTypedArray(TKey a)
            {
                TItem result;
                if ((MatchFlags & AnalyzeFlags.ExactMatch) > 0)
                {
                    for (int i = 0; i < GetCount2(); ++i)
                    {
                        TItem b = RemoveAtPosition(i);
                        if (Matches(b, a, false))
                        {
                            result = b;
                            return result;
                        }
                    }
                }else
                {
                    for (int i = 0; i < GetCount2(); ++i)
                    {
                        TItem b = RemoveAtPosition(i);
                        if (Matches(b, a, false))
                        {
                            result = b;
                            return result;
                        }
                    }
                    for (int i = 0; i < GetCount2(); ++i)
                    {
                        TItem b = RemoveAtPosition(i);
                        if (Matches(b, a, true))
                        {
                            result = b;
                            return result;
                        }
                    }
                }
                result = default(TItem);
                return result;
            }

            public void AddRange(TItem[] a)
            {
                if(a != null)
                {
                    for(int i=0;i<a.Length;++i)
                    {
                        this.Add(a[i]);
                    }
                }
            }

            public int GetCount2()
            {
                return this.Count;
            }

            /// <summary>
            /// Only reads the item at index a. Unlike ItemList.RemoveAtPosition, nothing is
            /// removed.
            /// </summary>
            public TItem RemoveAtPosition(int a)
            {
                return this[a];
            }
        }

        internal sealed class TableList : MatchableList<SqlTable, string>
        {
            public TableList(int a) : base(a)
            {
            }

            /// <summary>
            /// Compares against the nested join's alias when the table wraps one, otherwise the
            /// table's own alias. The flag picks yr or yX.
            /// </summary>
            protected override bool Matches(SqlTable a, string e, bool f)
            {
                string c;
                if(a.GetNestedJoin() != null)
                {
                    c = a.GetNestedJoin().GetAlias();
                }
                else
                {
                    c = a.GetAlias();
                }
                bool result;
                if(f)
                {
                    result = StringUtil.yr(c, e);
                }
                else
                {
                    result = StringUtil.yX(c, e);
                }
                return result;
            }
        }

        internal sealed class ColumnList : MatchableList<ColumnInfo, string>
        {
            public ColumnList(int a) : base(a)
            {}

            protected override bool Matches(ColumnInfo a, string e, bool f)
            {
                bool result;
                if(f)
                {
                    result = StringUtil.yr(a.GetColumnName(), e);
                }
                else
                {
                    result = StringUtil.yX(a.GetColumnName(), e);
                }

                return result;
            }
        }

        internal sealed class CachedTableList : MatchableList<CachedTable, SqlTable>
        {
            public CachedTableList(int a) : base(a)
            {
            }

            /// <summary>
            /// Catalog and schema are compared only when the cached table has them, while the name
            /// is always compared. So a cached table with a null catalog and schema matches any
            /// lookup with an equal name, whatever catalog and schema the lookup carries.
            /// </summary>
            protected override bool Matches(CachedTable a, SqlTable e, bool f)
            {
                bool result;
                if (f)
                {
                    if (a.Table.GetCatalog() != null && !(StringUtil.yr(a.Table.GetCatalog(), e.GetCatalog())))
                    {
                        result = false;
                    }
                    else if (a.Table.GetSchema() != null && !(StringUtil.yr(a.Table.GetSchema(), e.GetSchema())))
                    {
                        result = false;
                    }
                    else if (StringUtil.yr(a.Table.GetName(), e.GetName()))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    if (a.Table.GetCatalog() != null && !(StringUtil.yX(a.Table.GetCatalog(), e.GetCatalog())))
                    {
                        result = false;
                    }
                    else if (a.Table.GetSchema() != null && !(StringUtil.yX(a.Table.GetSchema(), e.GetSchema())))
                    {
                        result = false;
                    }
                    else if (StringUtil.yX(a.Table.GetName(), e.GetName()))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }

                return result;
            }
        }
    }
}
