using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// A system table of the engine (sys_tablecolumns, sys_primarykeys, ...): its columns, set
    /// up by the table's Initialize hook, and its rows, built by GetRows from the connection's
    /// metadata with the query's criteria.
    /// </summary>
    internal abstract class MetadataTable
    {
        private readonly string name;
        private bool initialized;

        protected MetadataTable(string name)
        {
            this.name = name;
        }

        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// Sets up the columns once: each table fills them in its own hook.
        /// </summary>
        public void EnsureInitialized()
        {
            if (initialized)
                return;
            initialized = true;
            InitializeColumns();
            InitializePrimaryKeys();
            InitializeKeyColumns();
            InitializeIndexes();
            InitializeForeignKeys();
            InitializeProcedureParameters();
        }

        public virtual void InitializeColumns()
        {
        }

        public virtual void InitializePrimaryKeys()
        {
        }

        public virtual void InitializeKeyColumns()
        {
        }

        public virtual void InitializeIndexes()
        {
        }

        public virtual void InitializeForeignKeys()
        {
        }

        public virtual void InitializeProcedureParameters()
        {
        }

        public abstract ExpressionList<ConnectionSettings> GetRows(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters);

        /// <summary>The columns: the table's own (ColumnCount of them), then the custom ones.</summary>
        public ColumnInfo[] Columns = new ColumnInfo[0];

        public int ColumnCount;

        public CustomColumn[] CustomColumns = new CustomColumn[0];

        /// <summary>The columns that the rows are built against, set by Initialize.</summary>
        public ColumnInfo[] TableSchema = new ColumnInfo[0];

        /// <summary>
        /// What the query asks of one column: Value for = or LIKE (a pattern), Values for IN;
        /// both null when the query does not filter on the column.
        /// </summary>
        public class Criteria
        {
            public string Value;
            public string[] Values;
        }

        /// <summary>
        /// Fills the custom columns' slots (as text columns after the table's own) and fixes the
        /// schema the rows are built against.
        /// </summary>
        protected void Initialize()
        {
            for (int i = 0; i < CustomColumns.Length; i++)
                Columns[ColumnCount + i] = CreateStringColumn(ColumnCount + i, CustomColumns[i].Name, 2000);
            TableSchema = Columns;
        }

        /// <summary>The custom columns that the option names (a list of extra-information names).</summary>
        protected CustomColumn[] LoadCustomColumns(DbOptions option)
        {
            string[] names = GlobalConfig.F.GetConfigAsStringArray(option, new string[0]);
            CustomColumn[] columns = new CustomColumn[names.Length];
            for (int i = 0; i < names.Length; i++)
                columns[i] = new CustomColumn(names[i]);
            return columns;
        }

        /// <summary>Writes each custom column's value: the object's extra information of its name.</summary>
        protected void AddCustomValues(ColumnItem values, IExtraInfo info)
        {
            for (int i = 0; i < CustomColumns.Length; i++)
                values.Add(ColumnCount + i, info.GetExtraInfo(CustomColumns[i].Name));
        }

        protected ColumnInfo CreateStringColumn(int index, string columnName, int size)
        {
            return CreateColumn(index, columnName, (int)System.Data.DbType.String, size, null);
        }

        protected ColumnInfo CreateIntColumn(int index, string columnName)
        {
            return CreateColumn(index, columnName, (int)System.Data.DbType.Int32, 10, null);
        }

        protected ColumnInfo CreateNumberColumn(int index, string columnName)
        {
            return CreateColumn(index, columnName, (int)System.Data.DbType.Int16, 5, null);
        }

        protected ColumnInfo CreateBooleanColumn(int index, string columnName)
        {
            return CreateColumn(index, columnName, (int)System.Data.DbType.Boolean, 1, null);
        }

        /// <summary>A bool column that is a query input (a pseudo column) when isInput is set.</summary>
        protected ColumnInfo CreateFlagColumn(int index, string columnName, bool isInput)
        {
            return CreateColumn(index, columnName, (int)System.Data.DbType.Boolean, 1, isInput ? new string[] { "IsPseudoColumn", "true" } : null);
        }

        private ColumnInfo CreateColumn(int index, string columnName, int dataType, int size, string[] extras)
        {
            return new ColumnInfo(index, null, null, name, columnName, dataType, 0, size, PrecisionMapper.R(dataType, size), 0, false, true, false, true, true, false, false, null, null, extras);
        }

        /// <summary>The ODBC SQL type code of a type code (DbType value).</summary>
        protected int ToOdbcTypeCode(int dataType)
        {
            switch ((System.Data.DbType)dataType)
            {
                case System.Data.DbType.Boolean: return -7;
                case System.Data.DbType.Byte:
                case System.Data.DbType.SByte: return -6;
                case System.Data.DbType.Int16:
                case System.Data.DbType.UInt16: return 5;
                case System.Data.DbType.Int32:
                case System.Data.DbType.UInt32: return 4;
                case System.Data.DbType.Int64:
                case System.Data.DbType.UInt64: return -5;
                case System.Data.DbType.Single: return 7;
                case System.Data.DbType.Double: return 8;
                case System.Data.DbType.Decimal:
                case System.Data.DbType.Currency: return 3;
                case System.Data.DbType.Date: return 91;
                case System.Data.DbType.Time: return 92;
                case System.Data.DbType.DateTime:
                case System.Data.DbType.DateTime2: return 93;
                case System.Data.DbType.Binary: return -3;
                case System.Data.DbType.Guid: return -11;
                default: return 12;
            }
        }

        /// <summary>The value the query gives the column with = or LIKE, or null.</summary>
        protected string GetCriteriaValue(SqlQueryStatement statement, string columnName, QueryParameterCollection parameters)
        {
            return GetCriteria(statement, columnName, parameters).Value;
        }

        /// <summary>What the query's WHERE (its AND-joined comparisons) asks of the column.</summary>
        protected Criteria GetCriteria(SqlQueryStatement statement, string columnName, QueryParameterCollection parameters)
        {
            Criteria criteria = new Criteria();
            Collect(statement == null ? null : statement.GetCriteria(), columnName, parameters, criteria);
            return criteria;
        }

        private static void Collect(SqlConditionNode node, string columnName, QueryParameterCollection parameters, Criteria criteria)
        {
            if (node is SqlCondition)
            {
                SqlCondition condition = (SqlCondition)node;
                if (condition.GetLogicOp() != SqlLogicalOperator.And)
                    return;
                Collect(condition.GetLeft(), columnName, parameters, criteria);
                Collect(condition.GetRight(), columnName, parameters, criteria);
                return;
            }
            SqlCriteria comparison = node as SqlCriteria;
            if (comparison == null || !(comparison.GetLeft() is SqlColumn) || !StringUtil.EX(((SqlColumn)comparison.GetLeft()).GetColumnName(), columnName))
                return;
            switch (comparison.GetOperator())
            {
                case ComparisonType.EQUAL:
                case ComparisonType.LIKE:
                    criteria.Value = ValueOf(comparison.GetRight(), parameters);
                    break;
                case ComparisonType.IN:
                    SqlExpressionList list = comparison.GetRight() as SqlExpressionList;
                    if (list == null)
                        break;
                    SqlExpression[] items = list.GetExprList();
                    criteria.Values = new string[items.Length];
                    for (int i = 0; i < items.Length; i++)
                        criteria.Values[i] = ValueOf(items[i], parameters);
                    break;
            }
        }

        private static string ValueOf(SqlExpression expression, QueryParameterCollection parameters)
        {
            SqlValueExpression value = expression as SqlValueExpression;
            if (value != null && value.IsParameter() && !value.IsBound())
            {
                QueryParameter parameter = parameters == null ? null : parameters.Get(value.GetParameterName());
                return parameter == null || parameter.GetValue() == null ? null : parameter.GetValue().ToString();
            }
            return expression == null ? null : expression.Evaluate().GetValueAsString(null);
        }
    }
}
