/*
 * Query-execution support for a SQL layer: building and paging UNION queries, unpivoting columns
 * into value/name rows, serving literal VALUES tables, accumulating aggregate values, splitting
 * wide SELECTs into key-joined column slices, and evaluating window functions such as a row
 * number. UnpivotFormulaColumn parses its parameters, derives two output columns and passes names
 * and values to FormulaResultSet. ValuesResultSet evaluates and converts every literal row up
 * front. Both result sets are forward-only cursors that start before the first row and rewind only
 * through Absolute(-1). SelfJoinRewriter collects primary keys, maps them into each slice and
 * chains the slices with inner joins, while WindowFunctionBase.CreateWindowFunction picks the
 * window subclass by function name.
 */
using System;
using System.Data;
using EvdeFen.Sql;
using CData = EvdeFen;
using SqlTableValues = EvdeFen.Sql.SqlFormulaColumn;

namespace DevOpsConnector
{
    /// <summary>
    /// Plans a UNION query as a single wildcard column over the first table, with limit, offset and
    /// ORDER BY taken from the union statement itself; the empty or pass-through overrides below
    /// leave tables, joins and expressions as they are.
    /// </summary>
    internal class UnionQueryBuilder : IdentifierChecks
    {
        /// <summary>
        /// Set by BuildColumns and reused by GetColumns2, so both hand out the same wildcard
        /// instance; GetColumns2 creates a table-less wildcard only when BuildColumns has not run
        /// first.
        /// </summary>
        private CData.Sql.SqlColumn wildcardColumn;

        internal UnionQueryBuilder(ExecutionContext context, ConnectionContext connection, CData.Sql.SqlStatement statement, IRowSetBase<ExecutionContext> rowSet)
           : base(context, connection, statement, rowSet)
        {
        }

        /// <summary>
        /// Rejects unions whose two sides project different numbers of columns, then binds one
        /// positional wildcard over the first entry of tables and passes each IBoundary produced by
        /// O to S, in the order O returns them.
        /// </summary>
        protected override void BuildColumns(CData.Sql.SqlCollection<CData.Sql.SqlColumn> columns, ItemList<CData.Sql.SqlTable> tables)
        {
            CData.Sql.SqlSelectUnionStatement union = (CData.Sql.SqlSelectUnionStatement)this.Ds();
            CData.Sql.SqlCollection<CData.Sql.SqlColumn> leftColumns = union.GetLeft().GetColumns();
            CData.Sql.SqlCollection<CData.Sql.SqlColumn> rightColumns = union.GetRight().GetColumns();

            // A null column list on either side skips the count check; for example 3 left columns
            // and 2 right columns fail, while 3 columns against a null list pass.
            bool sameSize = leftColumns == null || rightColumns == null || leftColumns.Size() == rightColumns.Size();

            if (!sameSize)
            {
                throw new System.Exception("Queries combined using a UNION operator must have an equal number of expressions in their target lists");
            }

            // Assumes tables holds at least one entry; only the first table is used, so every row
            // is read through one wildcard bound to that table.
            CData.Sql.SqlTable table = tables.ItemAt(0);
            CData.Sql.SqlColumn wildcard = new CData.Sql.SqlWildcardColumn(table);
            // Stored before binding so that a later GetColumns2 call returns this table-bound
            // wildcard instead of creating an unbound one.
            this.wildcardColumn = wildcard;
            // Position 0 because the wildcard is the only column this builder emits.
            ColumnBinding binding = new IdentifierChecks.PositionalColumnBinding(0, wildcard.GetColumnName(), table);
            ItemList<IBoundary> boundaries = this.O((RowContext)binding, (CData.Sql.SqlCollection<CData.Sql.SqlColumn>)null, (CData.Sql.SqlJoin)null, false, tables);
            ItemEnumerator<IBoundary> enumerator = boundaries.GetIterator();

            // The finally block disposes the enumerator even when S throws part-way through the
            // boundaries.
            try
            {
                while (enumerator.MoveNext())
                {
                    IBoundary boundary = enumerator.get_Current();
                    S(boundary, tables);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((System.IDisposable)enumerator).Dispose();
                }
            }
        }

        /// <summary>
        /// Falls back to the right-hand query's table when the base lookup finds none; the cast
        /// assumes statement is a SqlSelectUnionStatement and throws InvalidCastException
        /// otherwise.
        /// </summary>
        protected override CData.Sql.SqlTable GetTable2(CData.Sql.SqlStatement statement)
        {
            CData.Sql.SqlTable table = base.GetTable2(statement);

            if (table == null)
            {
                table = ((CData.Sql.SqlSelectUnionStatement)statement).GetRight().GetTable();
            }

            return table;
        }

        /// <summary>
        /// Returning null leaves the union without a separate expression list.
        /// </summary>
        protected override CData.Sql.SqlCollection<CData.Sql.SqlExpression> GetExpressions(CData.Sql.SqlStatement statement)
        {
            return null;
        }

        /// <summary>
        /// ORDER BY is read from the union as a whole rather than from either side.
        /// </summary>
        protected override CData.Sql.SqlCollection<CData.Sql.SqlOrderSpec> GetOrderBy2(CData.Sql.SqlStatement statement)
        {
            return ((CData.Sql.SqlSelectUnionStatement)statement).GetOrderBy();
        }

        /// <summary>
        /// Does nothing, so the table list passes through unchanged.
        /// </summary>
        protected override void ApplyTables(CData.Sql.SqlStatement statement, ItemList<CData.Sql.SqlTable> tables)
        {
        }

        /// <summary>
        /// Returns a new one-element list on each call, but the wildcard column inside stays the
        /// same instance across calls.
        /// </summary>
        protected override CData.Sql.SqlCollection<CData.Sql.SqlColumn> GetColumns2(CData.Sql.SqlStatement statement)
        {
            CData.Sql.SqlCollection<CData.Sql.SqlColumn> columns = new CData.Sql.SqlCollection<CData.Sql.SqlColumn>();

            if (this.wildcardColumn == null)
            {
                this.wildcardColumn = new CData.Sql.SqlWildcardColumn();
            }

            columns.Add(this.wildcardColumn);
            return columns;
        }

        /// <summary>
        /// Returns the table as given, with no lookup against the statement.
        /// </summary>
        protected override CData.Sql.SqlTable ResolveTable(CData.Sql.SqlStatement statement, CData.Sql.SqlTable table)
        {
            return table;
        }

        /// <summary>
        /// Does nothing, so no joins are applied by this builder.
        /// </summary>
        protected override void ApplyJoins(ItemList<CData.Sql.SqlTable> tables)
        {
        }

        /// <summary>
        /// Copies the union statement's limit and then its offset into the command context; the
        /// cast requires a union statement.
        /// </summary>
        protected override void WriteLimitOffset(CData.Sql.SqlStatement statement, CommandContext context)
        {
            CData.Sql.SqlSelectUnionStatement union = (CData.Sql.SqlSelectUnionStatement)statement;
            context.Wl(union.GetLimit());
            context.Wj(union.GetOffset());
        }
    }

    /// <summary>
    /// Supplies limit and offset for a union row set by reading them off the
    /// SqlSelectUnionStatement that the row set carries; both casts assume that statement type.
    /// </summary>
    internal class PagingProvider : LimitOffsetBase
    {
        public PagingProvider(ExecutionContext context, ConnectionContext connection, CommandContext command)
           : base(context, connection, command)
        {
        }

        protected override int GetLimit(IRowSetBase<ExecutionContext> rowSet)
        {
            CData.Sql.SqlSelectUnionStatement union = (CData.Sql.SqlSelectUnionStatement)rowSet.Ds();
            return union.GetLimit();
        }

        protected override int GetOffset(IRowSetBase<ExecutionContext> rowSet)
        {
            CData.Sql.SqlSelectUnionStatement union = (CData.Sql.SqlSelectUnionStatement)rowSet.Ds();
            return union.GetOffset();
        }
    }

    /// <summary>
    /// Turns a formula column's parameters into a two-column result: the first output column
    /// carries the values supplied for a row and the second the matching source column name.
    /// ParseParameters splits the parameters, GetColumnInfos builds and type-checks the two output
    /// columns, and CreateResultSet hands the source names to a FormulaResultSet, which pairs names
    /// and values by position.
    /// </summary>
    internal sealed class UnpivotFormulaColumn : TableSourceBase
    {
        /// <summary>
        /// Names of the parameters after the first two, in parameter order; entry i pairs with
        /// value i in FormulaResultSet.
        /// </summary>
        private ItemList<string> sourceColumnNames;
        /// <summary>
        /// The first two parameter names: index 0 names the value column, index 1 the column that
        /// holds source names.
        /// </summary>
        private ItemList<string> outputColumnNames;
        /// <summary>
        /// Length of the longest source column name, used as the size of the name column; stays 0
        /// when only two parameters are given.
        /// </summary>
        private int maxNameLength = 0;

        public UnpivotFormulaColumn(CData.Sql.SqlFormulaColumn column, RowContext context, ItemList<CData.Sql.SqlTable> tables)
           : base(column.GetAlias(), context)
        {
            // Parameters are parsed in the constructor so the output names exist before
            // FilterColumns or GetColumnInfos read them.
            ParseParameters(column);
        }

        /// <summary>
        /// Every parameter is cast to SqlColumn, so a non-column parameter throws
        /// InvalidCastException. Example: parameters Val, Attr, A, Bcd give outputColumnNames [Val,
        /// Attr], sourceColumnNames [A, Bcd] and maxNameLength 3.
        /// </summary>
        private void ParseParameters(CData.Sql.SqlFormulaColumn column)
        {
            sourceColumnNames = new ItemList<string>();
            outputColumnNames = new ItemList<string>();
            CData.Sql.SqlCollectionEnum<CData.Sql.SqlExpression> enumerator = column.GetParameters().GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    CData.Sql.SqlExpression parameter = enumerator.Current;

                    // The output list's count acts as the switch, so no separate parameter index
                    // is kept.
                    if (outputColumnNames.GetCount() < 2)
                    {
                        outputColumnNames.Add(((CData.Sql.SqlColumn)parameter).GetColumnName());
                    }
                    else
                    {
                        string name = ((CData.Sql.SqlColumn)parameter).GetColumnName();

                        if (name.Length > maxNameLength)
                        {
                            maxNameLength = name.Length;
                        }

                        sourceColumnNames.Add(name);
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((System.IDisposable)enumerator).Dispose();
                }
            }
        }

        /// <summary>
        /// Skips base filtering for a binding whose WV() matches either output column name
        /// case-insensitively; a null binding always goes to the base. Needs at least two parsed
        /// parameters, since ItemAt(1) is read.
        /// </summary>
        public override void FilterColumns(ColumnBinding previous, ColumnBinding binding)
        {
            bool keep = binding == null || !StringHelpers.EqualsIgnoreCase(binding.WV(), outputColumnNames.ItemAt(0)) && !StringHelpers.EqualsIgnoreCase(binding.WV(), outputColumnNames.ItemAt(1));

            if (keep)
            {
                base.FilterColumns(previous, binding);
            }
        }

        /// <summary>
        /// Does nothing, so writer state is left as it is.
        /// </summary>
        protected override void ResetWriter(CommandContext context)
        {
        }

        /// <summary>
        /// Builds metadata from the first child column found across the contexts returned by q(),
        /// then requires every later child to share its data type. Throws when q() gives null or an
        /// empty array; returns null when the contexts contain no children at all.
        /// </summary>
        protected override CData.Sql.ColumnInfo[] GetColumnInfos()
        {
            RowContext[] contexts = q();

            if (contexts == null || contexts.Length == 0)
            {
                throw new System.Exception("Unpivot columns should be specified.");
            }

            CData.Sql.ColumnInfo[] result = null;
            // Placeholder until the first child sets the reference type; it is compared only after
            // result has been assigned.
            int dataType = int.MaxValue;

            for (int contextIndex = 0; contextIndex < contexts.Length; contextIndex++)
            {
                RowContext context = contexts[contextIndex];
                // Position restarts at 0 for each context, so the second argument to HY counts
                // children within one context.
                int position = 0;
                RowContext[] children = context.Wl();

                for (int childIndex = 0; childIndex < children.Length; childIndex++)
                {
                    RowContext child = children[childIndex];
                    CData.Sql.ColumnInfo info = child.HY(child.GetRowNumber(), position);

                    // Only the first child shapes the metadata: index 0 copies its catalog,
                    // schema, type, size and flags under the value column name; index 1 uses fixed
                    // type code 16, the same code FormulaResultSet gives its name values, with
                    // size maxNameLength, nullable and read-only.
                    if (result == null)
                    {
                        dataType = info.GetDataType();
                        result = new CData.Sql.ColumnInfo[2];
                        result[0] = new CData.Sql.MetaInfo(this.WA(), info.GetCatalogName(), info.GetSchemaName(), this.WV(), this.WV(), outputColumnNames.ItemAt(0), outputColumnNames.ItemAt(0), info.GetDataType(), info.GetBinaryDataType(), info.GetColumnSize(), info.GetPrecision(), info.GetScale(), info.GetIsDbGenerated(), info.GetIsOwnedByDB(), info.GetIsHidden(), info.GetIsNullable(), info.GetIsReadonly(), info.GetIsKey(), info.GetIsAutoIncrement(), null, null, null);
                        result[1] = new CData.Sql.MetaInfo(this.WA(), "", "", this.WV(), this.WV(), outputColumnNames.ItemAt(1), outputColumnNames.ItemAt(1), 16, 0, maxNameLength, 0, 0, false, false, false, true, true, false, false, null, null, null);
                    }
                    else if (info.GetDataType() != dataType)
                    {
                        // All source values share the single value column, so sources of differing
                        // data types, such as one integer and one text column, stop the query
                        // here.
                        throw new System.Exception("Incomparable type of unpivot columns.");
                    }

                    position++;
                }
            }

            return result;
        }

        /// <summary>
        /// Passes the source names, the result of n(request) and the result of w() to a new
        /// FormulaResultSet.
        /// </summary>
        protected override CData.Sql.IResultSet CreateResultSet(ReaderRequest request)
        {
            return new FormulaResultSet(sourceColumnNames, n(request), w());
        }

        /// <summary>
        /// Casts the cell to ResultValue; FormulaResultSet returns null outside a valid row, and
        /// the cast passes that null through.
        /// </summary>
        protected override ResultValue GetRowValue(CData.Sql.IResultSet resultSet, int index)
        {
            return (ResultValue)resultSet.GetValue(index);
        }
    }

    /// <summary>
    /// Forward-only in-memory cursor over unpivoted rows: row i has values[i] in column 0 and
    /// names[i] in column 1. The cursor starts before the first row, and Absolute(-1) is the only
    /// way back.
    /// </summary>
    internal sealed class FormulaResultSet : CData.Sql.IResultSet
    {
        private ItemList<string> names;
        private ItemList<ResultValue> values;
        private CData.Sql.ColumnInfo[] metadata;
        /// <summary>
        /// -1 means before the first row; the first successful Next moves it to 0.
        /// </summary>
        private int position = -1;

        public FormulaResultSet(ItemList<string> names, ItemList<ResultValue> values, CData.Sql.ColumnInfo[] metadata)
        {
            this.names = names;
            this.values = values;
            this.metadata = metadata;
        }

        /// <summary>
        /// Backward movement is not supported; the call reports no move.
        /// </summary>
        public bool Previous()
        {
            return false;
        }

        /// <summary>
        /// Advances only while a next row exists, so the position stops at the last row rather than
        /// moving past it. With 3 values Next returns true three times (positions 0, 1, 2) and then
        /// false with the position left at 2.
        /// </summary>
        public bool Next()
        {
            bool moved;
            bool hasNext = position + 1 < this.values.GetCount();

            if (!hasNext)
            {
                moved = false;
            }
            else
            {
                position++;
                moved = true;
            }

            return moved;
        }

        /// <summary>
        /// Only row -1 is accepted, moving the cursor back before the first row; any other target
        /// returns false and leaves the position unchanged.
        /// </summary>
        public bool Absolute(int row)
        {
            bool moved;
            bool notReset = !(row == -1);

            if (!notReset)
            {
                position = -1;
                moved = true;
            }
            else
            {
                moved = false;
            }

            return moved;
        }

        /// <summary>
        /// Drops the name and value lists; metadata stays available through GetMetadata.
        /// </summary>
        public void Close()
        {
            this.names = null;
            this.values = null;
        }

        public CData.Sql.ColumnInfo[] GetMetadata()
        {
            return metadata;
        }

        /// <summary>
        /// Returns null before the first Next. Column 0 yields the stored value itself; every other
        /// index yields a new RowValue wrapping the source name with type code 16, matching the
        /// name column's metadata.
        /// </summary>
        public object GetValue(int index)
        {
            object value;
            bool inRange = position >= 0 && position < this.values.GetCount();

            if (!inRange)
            {
                value = null;
            }
            else
            {
                value = index == 0 ? this.values.ItemAt(position) : new RowValue((object)this.names.ItemAt(position), 16, false);
            }

            return value;
        }

        /// <summary>
        /// The requested type is not applied; the value comes back as stored.
        /// </summary>
        public object GetValue(int index, int type)
        {
            return GetValue(index);
        }

        /// <summary>
        /// Column count follows the metadata array, not the number of lists held.
        /// </summary>
        public int GetColumnCount()
        {
            return metadata.Length;
        }

        public int GetRowsAffected()
        {
            return 0;
        }

        public void AddNextPageWatcher(CData.Sql.INextPageWatcher watcher)
        {
        }
    }

    /// <summary>
    /// Case-insensitive helpers built on string.Compare with ignoreCase true, which compares by the
    /// current culture; null sorts before any string and two nulls compare equal.
    /// </summary>
    internal class StringHelpers
    {
        public static int CompareIgnoreCase(string first, string second)
        {
            return string.Compare(first, second, true);
        }

        public static int CompareNoCase(string first, string second)
        {
            return string.Compare(first, second, true);
        }

        /// <summary>
        /// True when the strings differ only in case or are both null; null against a non-null
        /// string is false.
        /// </summary>
        public static bool EqualsIgnoreCase(string first, string second)
        {
            return CompareIgnoreCase(first, second) == 0;
        }

        /// <summary>
        /// Treats null and the empty string alike.
        /// </summary>
        public static bool IsNullOrEmpty(string value)
        {
            return value == null || value.Length == 0;
        }

        public StringHelpers()
        {
        }
    }

    /// <summary>
    /// RowValue with a counter; every instance passes type code -99 and false to the base. The
    /// counter starts at 0 and only Increment changes it.
    /// </summary>
    internal class CountingValue : RowValue
    {
        private long count = 0L;

        public CountingValue(object value)
           : base(value, -99, false)
        {
        }

        public void Increment()
        {
            count++;
        }

        public long GetCount()
        {
            return count;
        }
    }

    /// <summary>
    /// Adds a running total to the counter. The total starts as decimal zero wrapped in a RowValue
    /// and SetValue replaces it wholesale, so the caller computes any new sum itself.
    /// </summary>
    internal sealed class AccumulatorValue : CountingValue
    {
        private ResultValue total;

        public AccumulatorValue(object value)
           : base(value)
        {
            total = new RowValue((object)new decimal(0));
        }

        public ResultValue GetValue()
        {
            return total;
        }

        public void SetValue(ResultValue value)
        {
            total = value;
        }
    }

    /// <summary>
    /// Collects values and reduces them in batches: AddValue only buffers, and Aggregate folds the
    /// buffer into one stored result through AggregateEvaluator.
    /// </summary>
    internal sealed class AggregateAccumulator : CountingValue
    {
        private ItemList<ResultValue> pendingValues = new ItemList<ResultValue>();

        public AggregateAccumulator()
           : base(null)
        {
        }

        /// <summary>
        /// Evaluates the buffered values with the given function code, empties the buffer and
        /// stores the result's Kf() through base.AddValue. The base call matters: this class's own
        /// AddValue override would put the result back into the buffer. Clearing after F lets the
        /// evaluator see the full batch and keeps it from being counted again.
        /// </summary>
        public void Aggregate(int function, ExecutionContext context)
        {
            ResultValue result = new AggregateEvaluator(context).F(pendingValues, function);
            pendingValues.Clear();
            base.AddValue(result.Kf());
        }

        /// <summary>
        /// Empty refers to the pending buffer only; values already stored by Aggregate do not
        /// count.
        /// </summary>
        public override bool IsEmpty()
        {
            return pendingValues.GetCount() == 0;
        }

        /// <summary>
        /// The cast requires a ResultValue; any other object throws InvalidCastException.
        /// </summary>
        public override void AddValue(object value)
        {
            pendingValues.Add((ResultValue)value);
        }
    }

    /// <summary>
    /// Materializes the literal rows of a VALUES derived table at construction: every expression is
    /// evaluated, converted to the first row's column types and kept in rows, after which the set
    /// is a forward-only cursor.
    /// </summary>
    internal class ValuesResultSet : CData.Sql.IResultSet
    {
        /// <summary>
        /// One object array per VALUES entry; an entry is null when its source expression is null.
        /// </summary>
        private ItemList<object[]> rows;
        /// <summary>
        /// Optional column names for the derived table; null becomes an empty collection so the
        /// Size() checks below stay valid.
        /// </summary>
        private readonly CData.Sql.SqlCollection<CData.Sql.SqlExpression> columns;
        /// <summary>
        /// Built from the first row only; later rows are converted to its types.
        /// </summary>
        private CData.Sql.ColumnInfo[] metadata;
        private readonly ValueConverter2 converter;
        private int position = -1;

        /// <summary>
        /// Private; Create is the entry point, and all rows are loaded before it returns.
        /// </summary>
        private ValuesResultSet(CData.Sql.SqlCollection<CData.Sql.SqlExpression> columns, CData.Sql.SqlCollection<CData.Sql.SqlExpression> values)
        {
            converter = new ValueConverter2();
            this.columns = columns != null ? columns : new CData.Sql.SqlCollection<CData.Sql.SqlExpression>();
            this.LoadRows(values);
        }

        /// <summary>
        /// The first row fixes names and types. Example: columns (Id) and rows (1, 'a'), (2, 'b')
        /// give metadata Id and Column1, typed from 1 and 'a', and each cell of the second row is
        /// converted to those types.
        /// </summary>
        private void LoadRows(CData.Sql.SqlCollection<CData.Sql.SqlExpression> values)
        {
            int rowCount = values.Size();
            this.rows = new ItemList<object[]>(rowCount);

            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                CData.Sql.SqlExpression expression = values.Get(rowIndex);
                object[] row = null;

                // An expression list becomes a multi-column row; any other non-null expression
                // becomes a one-column row.
                if (expression is CData.Sql.SqlExpressionList)
                {
                    CData.Sql.SqlExpressionList list = (CData.Sql.SqlExpressionList)expression;
                    CData.Sql.SqlExpression[] items = list.GetExprList();
                    // A later row with more items than the first indexes past metadata and throws
                    // IndexOutOfRangeException; one with fewer simply has a shorter array.
                    row = new object[items.Length];

                    if (rowIndex == 0)
                    {
                        metadata = new CData.Sql.ColumnInfo[items.Length];
                    }

                    for (int columnIndex = 0; columnIndex < items.Length; columnIndex++)
                    {
                        if (rowIndex == 0)
                        {
                            int dataType = items[columnIndex].Evaluate().GetDataType();
                            // The default name uses the column position, so the third unnamed
                            // column is Column2.
                            string name = "Column" + columnIndex;

                            if (columnIndex < this.columns.Size())
                            {
                                // Named columns are cast to SqlGeneralColumn; an entry of another
                                // column kind throws here.
                                name = ((CData.Sql.SqlGeneralColumn)this.columns.Get(columnIndex)).GetColumnName();
                            }

                            metadata[columnIndex] = CData.Sql.MetaInfo.CreateFrom(columnIndex, (string)null, (string)null, name, name, new CData.Sql.ColumnInfo(name, dataType, columnIndex));
                        }

                        // The expression is evaluated again for its value, separately from the
                        // type lookup above.
                        object original = items[columnIndex].Evaluate().GetOriginalValue();

                        // A conversion failure is swallowed and leaves that cell null, so one bad
                        // literal does not abort the whole VALUES list.
                        try
                        {
                            row[columnIndex] = converter.GetValueAsObject(original, metadata[columnIndex].GetDataType(), metadata[columnIndex].GetScale(), "");
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
                else if (expression != null)
                {
                    if (rowIndex == 0)
                    {
                        // A one-column row takes its name from the first listed column, or Column0
                        // when none is given.
                        string name = "Column0";

                        if (this.columns.Size() > 0)
                        {
                            name = ((CData.Sql.SqlGeneralColumn)this.columns.Get(0)).GetColumnName();
                        }

                        CData.Sql.ColumnInfo[] infos = new CData.Sql.ColumnInfo[1];
                        infos[0] = CData.Sql.MetaInfo.CreateFrom(0, (string)null, (string)null, name, name, new CData.Sql.ColumnInfo(name, expression.Evaluate().GetDataType(), 0));
                        metadata = infos;
                    }

                    // Later one-column rows reuse metadata[0], so they are converted to the first
                    // row's type.
                    row = new object[1];
                    object original = expression.Evaluate().GetOriginalValue();

                    try
                    {
                        row[0] = converter.GetValueAsObject(original, metadata[0].GetDataType(), metadata[0].GetScale(), "");
                    }
                    catch (System.Exception)
                    {
                    }
                }

                // Added even when the expression was null, keeping row indexes aligned with the
                // VALUES list.
                this.rows.Add(row);
            }
        }

        /// <summary>
        /// Recognizes the derived table as a function value table named VALUES_DERIVED_TABLE,
        /// compared case-insensitively.
        /// </summary>
        public static bool IsValuesDerivedTable(CData.Sql.SqlTable table)
        {
            return table.IsFunctionValueTable() && StringHelpers.EqualsIgnoreCase(table.GetName(), "VALUES_DERIVED_TABLE");
        }

        /// <summary>
        /// Passes the column names and value expressions of the table's SqlFormulaColumn to the
        /// constructor, which loads every row immediately.
        /// </summary>
        public static CData.Sql.IResultSet Create(SqlTableValues values)
        {
            return new ValuesResultSet(values.GetColumns(), values.GetValues());
        }

        public bool Previous()
        {
            return false;
        }

        /// <summary>
        /// Moves first and then tests, so after the last row the position sits one past the end and
        /// further calls keep returning false.
        /// </summary>
        public bool Next()
        {
            position++;
            return position < this.rows.GetCount();
        }

        /// <summary>
        /// Same rewind rule as FormulaResultSet: only -1 is accepted.
        /// </summary>
        public bool Absolute(int row)
        {
            bool moved;
            bool notReset = !(row == -1);

            if (!notReset)
            {
                position = -1;
                moved = true;
            }
            else
            {
                moved = false;
            }

            return moved;
        }

        /// <summary>
        /// Keeps the rows, so Absolute(-1) can still rewind after Close.
        /// </summary>
        public void Close()
        {
        }

        public CData.Sql.ColumnInfo[] GetMetadata()
        {
            return metadata;
        }

        /// <summary>
        /// Checks the column index against the metadata length and returns null outside it; the row
        /// is the current position, so Next must have succeeded first.
        /// </summary>
        public object GetValue(int index)
        {
            return index >= 0 && index < GetColumnCount() ? this.rows.ItemAt(position)[index] : null;
        }

        public object GetValue(int index, int type)
        {
            return index >= 0 && index < GetColumnCount() ? this.rows.ItemAt(position)[index] : null;
        }

        public int GetColumnCount()
        {
            return metadata.Length;
        }

        /// <summary>
        /// Returns -1, whereas FormulaResultSet returns 0.
        /// </summary>
        public int GetRowsAffected()
        {
            return -1;
        }

        public void AddNextPageWatcher(CData.Sql.INextPageWatcher watcher)
        {
        }
    }

    /// <summary>
    /// Rewrites a vertically sliced SELECT into column slices, each run as its own copy of the
    /// query, and joins them back with inner joins on the tables' primary keys; when all columns
    /// fit in one slice it returns null and leaves the query alone.
    /// </summary>
    internal sealed class SelfJoinRewriter : SqlRewriterBase
    {
        /// <summary>
        /// Used by CollectKeyColumns to look up column metadata for key detection.
        /// </summary>
        private ParameterSource parameterSource;

        public SelfJoinRewriter(CData.Sql.IDataStatement statement, CData.Sql.IFunctionResolver resolver, ParameterSource source)
           : base(statement, resolver)
        {
            parameterSource = source;
        }

        /// <summary>
        /// The index passed in is the position of the slice's first column, not the slice number.
        /// </summary>
        private string GetSliceAlias(int index)
        {
            return AliasHelper.F("VST_") + index;
        }

        /// <summary>
        /// Adds every key column of each source table or table with a join, then visits join and
        /// nested join tables recursively. A qualifying table without any key column throws, since
        /// the slices could not then be matched row to row.
        /// </summary>
        private void CollectKeyColumns(CData.Sql.SqlTable table, CData.Sql.SqlCollection<CData.Sql.SqlColumn> keyColumns, ParameterSource source)
        {
            if (table.IsSourceTable() || table.HasJoin())
            {
                CData.Sql.ColumnInfo[] columnInfos = source.a().GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
                bool found = false;

                for (int index = 0; index < columnInfos.Length; index++)
                {
                    CData.Sql.ColumnInfo info = columnInfos[index];

                    if (info.GetIsKey())
                    {
                        keyColumns.Add((CData.Sql.SqlColumn)new CData.Sql.SqlGeneralColumn(table, info.GetColumnName()));
                        found = true;
                    }
                }

                if (!found)
                {
                    throw new System.Exception("Primary key not found in '" + table.GetName() + "' in order to calculate a self-join query.");
                }
            }

            // Joined and nested tables are visited after the current one, so key order follows the
            // join chain.
            if (table.HasJoin())
            {
                CollectKeyColumns(table.GetJoin().GetTable(), keyColumns, source);
            }

            if (table.IsNestedJoinTable())
            {
                CollectKeyColumns(table.GetNestedJoin(), keyColumns, source);
            }
        }

        /// <summary>
        /// One keyColumns collection is shared across all FROM tables and returned, so keys keep
        /// the order of the tables.
        /// </summary>
        private CData.Sql.SqlCollection<CData.Sql.SqlColumn> CollectKeyColumnsFromTables(CData.Sql.SqlCollection<CData.Sql.SqlTable> tables, CData.Sql.SqlCollection<CData.Sql.SqlColumn> keyColumns, ParameterSource source)
        {
            CData.Sql.SqlCollectionEnum<CData.Sql.SqlTable> enumerator = tables.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    CData.Sql.SqlTable table = enumerator.Current;
                    CollectKeyColumns(table, keyColumns, source);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((System.IDisposable)enumerator).Dispose();
                }
            }

            return keyColumns;
        }

        /// <summary>
        /// For each key, finds the slice column that already selects it (same name and table alias,
        /// or both without a table) or adds a hidden one, then returns a reference to it through
        /// the slice alias. The result has one entry per key in keyColumns order, which lets two
        /// slices be compared key by key.
        /// </summary>
        private CData.Sql.SqlCollection<CData.Sql.SqlColumn> MapKeyColumns(CData.Sql.SqlCollection<CData.Sql.SqlColumn> keyColumns, string sliceAlias, CData.Sql.SqlCollection<CData.Sql.SqlColumn> sliceColumns, CData.Sql.SqlCollection<CData.Sql.SqlColumn> hiddenColumns)
        {
            // Maps each source table to one alias table named after the slice, so keys from the
            // same table share one alias object.
            CacheDictionary<CData.Sql.SqlTable, CData.Sql.SqlTable> tableMap = new CacheDictionary<CData.Sql.SqlTable, CData.Sql.SqlTable>();
            CData.Sql.SqlCollection<CData.Sql.SqlColumn> mapped = new CData.Sql.SqlCollection<CData.Sql.SqlColumn>();
            CData.Sql.SqlCollectionEnum<CData.Sql.SqlColumn> keyEnumerator = keyColumns.GetEnumerator();

            try
            {
                while (keyEnumerator.MoveNext())
                {
                    CData.Sql.SqlColumn keyColumn = keyEnumerator.Current;
                    CData.Sql.SqlTable sourceTable = keyColumn.GetTable();
                    CData.Sql.SqlTable aliasTable = tableMap.P(sourceTable);

                    if (aliasTable == null)
                    {
                        aliasTable = new CData.Sql.SqlTable(sliceAlias);
                        tableMap.c(sourceTable, aliasTable);
                    }

                    CData.Sql.SqlColumn match = null;
                    CData.Sql.SqlCollectionEnum<CData.Sql.SqlColumn> columnEnumerator = sliceColumns.GetEnumerator();

                    try
                    {
                        while (columnEnumerator.MoveNext())
                        {
                            CData.Sql.SqlColumn candidate = columnEnumerator.Current;

                            // Only plain named columns can stand in for a key; expressions and
                            // wildcards are skipped.
                            if (!(candidate is CData.Sql.SqlGeneralColumn))
                            {
                                continue;
                            }

                            if (!StringHelpers.EqualsIgnoreCase(candidate.GetColumnName(), keyColumn.GetColumnName()))
                            {
                                continue;
                            }

                            CData.Sql.SqlTable candidateTable = candidate.GetTable();
                            CData.Sql.SqlTable keyTable = keyColumn.GetTable();

                            // When both tables are known the aliases must agree too, so an Id
                            // column of one table does not satisfy the Id key of another.
                            if (candidateTable != null && keyTable != null && StringHelpers.EqualsIgnoreCase(candidateTable.GetAlias(), keyTable.GetAlias()))
                            {
                                match = candidate;
                                break;
                            }

                            if (candidateTable == null && keyTable == null)
                            {
                                match = candidate;
                                break;
                            }
                        }
                    }
                    finally
                    {
                        if (columnEnumerator != null)
                        {
                            ((System.IDisposable)columnEnumerator).Dispose();
                        }
                    }

                    // No slice column carries this key, so one is added under the
                    // AliasHelper.F("VSPK") alias and recorded in hiddenColumns as well as in the
                    // slice.
                    if (match == null)
                    {
                        match = new CData.Sql.SqlGeneralColumn(sourceTable, keyColumn.GetColumnName(), AliasHelper.F("VSPK"));
                        sliceColumns.Add(match);
                        hiddenColumns.Add(match);
                    }

                    // The reference uses the slice column's alias because the column is read
                    // through the slice's derived table.
                    CData.Sql.SqlGeneralColumn aliasColumn = new CData.Sql.SqlGeneralColumn(aliasTable, match.GetAlias());
                    mapped.Add((CData.Sql.SqlColumn)aliasColumn);
                }
            }
            finally
            {
                if (keyEnumerator != null)
                {
                    ((System.IDisposable)keyEnumerator).Dispose();
                }
            }

            return mapped;
        }

        /// <summary>
        /// Returns null unless the statement is a VerticalSlice wrapping exactly one SELECT.
        /// Columns are split into slices of sliceSize; the last slice becomes the innermost table
        /// and each earlier slice is inner-joined around it on equal key columns, under an outer
        /// SELECT * whose hidden key columns come from MapKeyColumns.
        /// </summary>
        protected override CData.Sql.SqlQueryStatement RewriteSlicedQuery(CData.Sql.IDataStatement dataStatement)
        {
            CData.Sql.SqlStatement statement = dataStatement.GetQuery().GetQuery().GetStatement();

            if (!(statement is VerticalSlice))
            {
                return null;
            }

            ItemList<CData.Sql.SqlQueryStatement> queries = ((SliceStatement)(VerticalSlice)statement).R();

            if (!(queries != null && queries.GetCount() == 1 && queries.ItemAt(0) is CData.Sql.SqlSelectStatement))
            {
                return null;
            }

            CData.Sql.SqlSelectStatement select = (CData.Sql.SqlSelectStatement)queries.ItemAt(0);
            CData.Sql.SqlCollection<CData.Sql.SqlColumn> columns = select.GetColumns();
            int sliceSize = ((VerticalSlice)statement).R();
            CacheDictionary<string, string> tableAliases = new CacheDictionary<string, string>();
            ItemList<CData.Sql.SqlCollection<CData.Sql.SqlColumn>> slices = new ItemList<CData.Sql.SqlCollection<CData.Sql.SqlColumn>>();
            ItemList<string> sliceAliases = new ItemList<string>();
            CData.Sql.SqlCollection<CData.Sql.SqlColumn> currentSlice = new CData.Sql.SqlCollection<CData.Sql.SqlColumn>();
            slices.Add(currentSlice);
            string sliceAlias = GetSliceAlias(0);
            sliceAliases.Add(sliceAlias);

            // Example: 5 columns with slice size 2 give slices [c0, c1], [c2, c3], [c4] with alias
            // indexes 0, 2 and 4; 2 columns with size 2 reach the last column while only one slice
            // exists, so null is returned.
            for (int columnIndex = 0; columnIndex < columns.Size(); columnIndex++)
            {
                CData.Sql.SqlColumn column = columns.Get(columnIndex);
                string key = sliceAlias;
                CData.Sql.SqlTable table = column.GetTable();

                // Unqualified columns are attributed to the SELECT's main table.
                if (table == null)
                {
                    table = select.GetTable();
                }

                string tableAlias = table.GetAlias();
                key += tableAlias;
                tableAliases.c(key, tableAlias);
                currentSlice.Add(column);

                // The last-column check comes before the size check, so a column count that is an
                // exact multiple of sliceSize leaves no empty trailing slice.
                if (columnIndex + 1 == columns.Size())
                {
                    if (slices.GetCount() == 1)
                    {
                        if (ExecutionModel.TraceEnabled)
                        {
                            ExecutionModel.TraceMessage("Slicing is not required");
                        }

                        return null;
                    }

                    break;
                }

                // A full slice opens the next one, whose alias index is that of the next column.
                if (currentSlice.Size() == sliceSize)
                {
                    currentSlice = new CData.Sql.SqlCollection<CData.Sql.SqlColumn>();
                    slices.Add(currentSlice);
                    sliceAlias = GetSliceAlias(columnIndex + 1);
                    sliceAliases.Add(sliceAlias);
                }
            }

            // Keys are gathered once from all FROM tables and reused for every slice.
            CData.Sql.SqlCollection<CData.Sql.SqlColumn> keyColumns = CollectKeyColumnsFromTables(select.GetTables(), new CData.Sql.SqlCollection<CData.Sql.SqlColumn>(), parameterSource);
            CData.Sql.SqlTable joinedTable = null;
            CData.Sql.SqlCollection<CData.Sql.SqlColumn> previousKeys = null;
            CData.Sql.SqlSelectStatement outerSelect = new CData.Sql.SqlSelectStatement(select.GetDialectProcessor());
            CData.Sql.SqlCollection<CData.Sql.SqlColumn> outerColumns = new CData.Sql.SqlCollection<CData.Sql.SqlColumn>();
            // The outer query selects everything from the joined slices.
            outerColumns.Add((CData.Sql.SqlColumn)new CData.Sql.SqlWildcardColumn());
            outerSelect.SetColumns(outerColumns);
            MockedQuery result = new MockedQuery(outerSelect, false, false);

            // Walking backward makes the last slice the innermost table, so each earlier slice is
            // joined onto what has been built so far.
            for (int sliceIndex = slices.GetCount() - 1; sliceIndex >= 0; sliceIndex--)
            {
                CData.Sql.SqlCollection<CData.Sql.SqlColumn> sliceColumns = slices.ItemAt(sliceIndex);
                string alias = sliceAliases.ItemAt(sliceIndex);
                // Each slice starts from a clone of the original SELECT and then receives only its
                // own columns.
                CData.Sql.SqlSelectStatement sliceQuery = (CData.Sql.SqlSelectStatement)select.Clone();
                sliceQuery = new MockedQuery(sliceQuery, false, false);
                sliceQuery.SetColumns(sliceColumns);

                if (sliceIndex == slices.GetCount() - 1)
                {
                    // The last slice only records its key references; there is nothing yet to join
                    // it to.
                    previousKeys = this.MapKeyColumns(keyColumns, alias, sliceColumns, result.X());
                    joinedTable = new CData.Sql.SqlTable((CData.Sql.SqlQueryStatement)sliceQuery, alias);
                }
                else
                {
                    CData.Sql.SqlCollection<CData.Sql.SqlColumn> currentKeys = this.MapKeyColumns(keyColumns, alias, sliceColumns, result.X());
                    CData.Sql.SqlConditionNode condition = null;

                    // Builds key equalities of the form current = previous; with keys k1, k2 the
                    // condition becomes And(k2 equality, k1 equality), and a single key yields one
                    // plain criteria.
                    for (int keyIndex = 0; keyIndex < previousKeys.Size(); keyIndex++)
                    {
                        CData.Sql.SqlColumn previousKey = previousKeys.Get(keyIndex);
                        CData.Sql.SqlColumn currentKey = currentKeys.Get(keyIndex);
                        CData.Sql.SqlCriteria criteria = new CData.Sql.SqlCriteria((CData.Sql.SqlExpression)currentKey, CData.Sql.ComparisonType.EQUAL, (CData.Sql.SqlExpression)previousKey);

                        if (keyIndex == 0)
                        {
                            condition = criteria;

                            if (previousKeys.Size() == 1)
                            {
                                break;
                            }
                        }
                        else
                        {
                            condition = new CData.Sql.SqlCondition(criteria, CData.Sql.SqlLogicalOperator.And, condition);
                        }
                    }

                    // The inner join keeps only rows whose keys appear in both slices; the new
                    // nested table carries this slice's query and joins the tables built so far.
                    CData.Sql.SqlJoin join = new CData.Sql.SqlJoin(CData.Sql.JoinType.INNER, joinedTable, condition);
                    joinedTable = new CData.Sql.SqlTable((string)null, (string)null, "NESTED_QUERY", alias, join, (CData.Sql.SqlTable)null, (CData.Sql.SqlQueryStatement)sliceQuery, (SqlTableValues)null, (CData.Sql.SqlCrossApply)null, (CData.Sql.SqlPIVOT)null);
                    // The next earlier slice joins against this slice's key references.
                    previousKeys = currentKeys;
                }
            }

            result.SetTable(joinedTable);
            return result;
        }

        /// <summary>
        /// Always passes false for the prepared flag, whatever the caller requested.
        /// </summary>
        protected override ResultPlan CreateStatement(ConnectionContext connection, DataStatement statement, bool prepared)
        {
            return base.CreateStatement(connection, statement, false);
        }
    }

    /// <summary>
    /// Base for window functions: ComputeValue evaluates each bound slot for the request and hands
    /// the values to ComputeFromValues, while ComputeFallbackValue reads raw cell values and hands
    /// them to ComputeFromRows. CreateWindowFunction checks the clause context and picks the
    /// subclass by name.
    /// </summary>
    internal abstract class WindowFunctionBase : PivotColumnBase
    {
        private CData.Sql.SqlFormulaColumn formulaColumn;

        protected abstract ResultValue ComputeFromValues(ItemList<ResultValue> values, object state);

        protected abstract ResultValue ComputeFromRows(ItemList<ResultValue> values);

        /// <summary>
        /// When context.Ws() is true, the loop follows Wx() to the topmost context and throws
        /// unless its WK() is true, naming HAVING or WHERE by Wg(). Names match case-insensitively;
        /// any other name throws.
        /// </summary>
        public static ColumnBinding CreateWindowFunction(CData.Sql.SqlFormulaColumn column, RowContext context)
        {
            ColumnBinding function;

            if (context != null && context.Ws())
            {
                while (context.Wx() != null)
                {
                    context = context.Wx();
                }

                if (!context.WK())
                {
                    throw new System.Exception("Window function is not allowed in " + (context.Wg() ? "HAVING clause" : "WHERE clause"));
                }
            }

            if (StringHelpers.EqualsIgnoreCase(column.GetColumnName(), "TumblingWindow"))
            {
                function = new TumblingWindowFunction(column, context);
            }
            else if (StringHelpers.EqualsIgnoreCase(column.GetColumnName(), "HoppingWindow"))
            {
                function = new HoppingWindowFunction(column, context);
            }
            else if (StringHelpers.EqualsIgnoreCase(column.GetColumnName(), "_ROW_NUMBER_"))
            {
                function = new RowNumberWindow(column, context);
            }
            else
            {
                throw new System.Exception("Unsupported windowing function " + column.GetColumnName());
            }

            return function;
        }

        public CData.Sql.SqlFormulaColumn GetFormulaColumn()
        {
            return this.formulaColumn;
        }

        protected WindowFunctionBase(CData.Sql.SqlFormulaColumn column, string name, RowContext context)
           : base(column, name, context)
        {
            this.formulaColumn = column;
        }

        /// <summary>
        /// Binds every slot to the command context and returns null; subclasses call this first and
        /// then supply their own ColumnInfo.
        /// </summary>
        protected override CData.Sql.ColumnInfo BuildColumnInfo(CommandContext context)
        {
            ItemEnumerator<ColumnBinding> enumerator = GetColumnSlots().GetIterator();

            try
            {
                while (enumerator.MoveNext())
                {
                    ColumnBinding binding = enumerator.get_Current();
                    binding.BindContext(context);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((System.IDisposable)enumerator).Dispose();
                }
            }

            return null;
        }

        /// <summary>
        /// Slot values are collected in slot order, and no state object is passed.
        /// </summary>
        protected override ResultValue ComputeValue(ReaderRequest request)
        {
            ItemList<ResultValue> values = new ItemList<ResultValue>();
            ItemEnumerator<ColumnBinding> enumerator = GetColumnSlots().GetIterator();

            try
            {
                while (enumerator.MoveNext())
                {
                    ColumnBinding binding = enumerator.get_Current();
                    ResultValue value = binding.Evaluate(request);
                    values.Add(value);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((System.IDisposable)enumerator).Dispose();
                }
            }

            return ComputeFromValues(values, null);
        }

        /// <summary>
        /// Casts each slot to RowContext and reads its cell value instead of evaluating it; a slot
        /// of another type throws InvalidCastException.
        /// </summary>
        protected override ResultValue ComputeFallbackValue(ReaderRequest request)
        {
            ItemList<ResultValue> values = new ItemList<ResultValue>();
            ItemEnumerator<ColumnBinding> enumerator = GetColumnSlots().GetIterator();

            try
            {
                while (enumerator.MoveNext())
                {
                    ColumnBinding binding = enumerator.get_Current();
                    ResultValue value = ((RowContext)binding).ReadCellValue(request);
                    values.Add(value);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((System.IDisposable)enumerator).Dispose();
                }
            }

            return ComputeFromRows(values);
        }
    }

    /// <summary>
    /// Row number window: its single RowNumberNode slot produces the value, so both compute methods
    /// return the first list item.
    /// </summary>
    internal sealed class RowNumberWindow : WindowFunctionBase
    {
        /// <summary>
        /// int.MaxValue until SetRowNumber stores a value.
        /// </summary>
        private int rowNumber = int.MaxValue;

        public RowNumberWindow(CData.Sql.SqlFormulaColumn column, RowContext context)
           : base(column, "_ROW_NUMBER_", context)
        {
            // Adds the node as the only slot; ComputeFromValues and ComputeFromRows rely on it
            // sitting at index 0.
            ReplaceOrAddSlot(null, new RowNumberWindow.RowNumberNode((RowContext)this));
        }

        protected override CData.Sql.ColumnInfo BuildColumnInfo(CommandContext context)
        {
            // The base call binds the node's context, which Evaluate needs; the metadata then uses
            // type code 11 with size 11, nullable and read-only.
            base.BuildColumnInfo(context);
            return new CData.Sql.MetaInfo(-1, "", "", "", "", this.WV(), this.WD(), 11, 0, 11, 0, 0, false, false, false, true, true, false, false, null, null, null);
        }

        protected override ResultValue ComputeFromValues(ItemList<ResultValue> values, object state)
        {
            return values.ItemAt(0);
        }

        protected override ResultValue ComputeFromRows(ItemList<ResultValue> values)
        {
            return values.ItemAt(0);
        }

        /// <summary>
        /// Stores the value only when Wx() returns null; otherwise the call has no effect.
        /// </summary>
        public override void SetRowNumber(int value)
        {
            if (Wx() == null)
            {
                this.rowNumber = value;
            }
        }

        public override int GetRowNumber()
        {
            return this.rowNumber;
        }

        /// <summary>
        /// Slot expression whose value comes from the request; it is built over a NULL literal, so
        /// its own expression carries no data.
        /// </summary>
        public sealed class RowNumberNode : DerivedRoot
        {
            /// <summary>
            /// Set by BindContext and null until then, so Evaluate before BindContext throws
            /// NullReferenceException.
            /// </summary>
            private ExecutionContext context;

            public RowNumberNode(RowContext parent)
               : base(new CData.Sql.SqlValueExpression(CData.Sql.SqlValueType.NULL, (string)null), parent, (string)null)
            {
            }

            /// <summary>
            /// Copy constructor for CloneNode; context is not copied, so a clone needs BindContext
            /// before it is evaluated.
            /// </summary>
            private RowNumberNode(RowNumberWindow.RowNumberNode source)
               : base((DerivedRoot)source)
            {
            }

            public override void BindContext(CommandContext command)
            {
                base.BindContext(command);
                context = command.oD();
            }

            /// <summary>
            /// Wraps request.oH() with type code 11, matching the column metadata, and passes
            /// context.rU() as the third argument.
            /// </summary>
            public override ResultValue Evaluate(ReaderRequest request)
            {
                return new RowValue((object)request.oH(), 11, context.rU());
            }

            protected override CloneableExpression CloneNode()
            {
                return new RowNumberWindow.RowNumberNode(this);
            }
        }
    }
}
