/*
 * Exposes a cross-apply table-valued function as a table source by turning its constant arguments
 * into SQL and running that SQL through the context's connection. Configure must run first. It
 * reads the argument layout, stores the column and parameter counts and the query parameters, and
 * builds the SELECT text. BuildStatement then parses that text, replaces the cross-apply
 * function's parameters with constants, normalizes the tree and creates a statement.
 * GetColumnMetadata runs that statement to read column info, and ExecuteReader runs it to fetch
 * rows that ReadValue converts one cell at a time. NullDataAccess is the inert data access handed
 * to ConnectedDataAccess alongside the real connection.
 */
using System;

using EvdeFen.Sql;

namespace DevOpsConnector
{
    /**
     * @brief Cross apply function
     */
    internal class CrossApplyTableSource : TableSourceBase
    {
        public static string TableValueCode = "CA_TABLEVALUE";

        /// <summary>
        /// Query text built by Configure; BuildStatement parses it again on every call.
        /// </summary>
        private string sqlText;
        private EvdeFen.Sql.IDataAccess dataAccess;
        private QueryParameterCollection queryParameters;
        /// <summary>
        /// Counts read from the arguments in Configure; BuildStatement uses them to find the
        /// parameter slots.
        /// </summary>
        private int parameterCount;
        private int columnCount;
        private DataConnection connection;
        private ExecutionContext context;

        /// <summary>
        /// Shared message for every exception thrown when a constant argument is missing or fails
        /// its check.
        /// </summary>
        public static string ErrorMessage = "Cross apply function error";

        /**
         * @brief Instantiate a cross apply function expression with the expression name, its arguments and the execution context.
         * @param name Cross apply function name itself.
         * @param arguments Cross apply function arguments.
         * @param context Execution context.
         */
        public CrossApplyTableSource(string name, RowContext arguments, ExecutionContext context)
            : base(name, arguments)
        {
            this.connection = context.rH();
            this.context = context;
            // Statements and queries go through this wrapper over the context's connection, which
            // gets a NullDataAccess as its second argument.
            this.dataAccess = new ConnectedDataAccess(this.connection, new NullDataAccess());
        }

        /// <summary>
        /// Returns the argument at index as a ResultValue. It throws ErrorMessage when Kl() is not
        /// greater than index or when the argument fails WH(). Every argument read in Configure
        /// goes through here, so a short or malformed argument list fails with the same message.
        /// </summary>
        private ResultValue GetConstantArgument(int index)
        {
            if (!(this.Kl() > index))
            {
                throw new System.Exception(ErrorMessage);
            }
            RowContext arg = ((RowContext)this.gj(index));
            if (!arg.WH())
            {
                throw new System.Exception(ErrorMessage);
            }
            return (ResultValue)arg;
        }

        /**
         * @brief Parse cross apply function sql.
         */
        private EvdeFen.Sql.IDataStatement BuildStatement()
        {
            // Parameter values sit at the argument indexes Configure skips over. With 2 columns,
            // index 0 holds the count, 1-2 the names and 3 the parameter count, so parameter i is
            // read at i + 2 + 2, starting at 4.
            ParameterSet sqlParameter = this.n(null);

            ResultValue[] parameters = new ResultValue[parameterCount];
            for (var i = 0; i < parameterCount; i++)
            {
                var index = i + columnCount + 2;
                parameters[i] = sqlParameter.gj(index);
            }

            var parser = EvdeFen.Sql.SqlParser.Parse(this.sqlText);
            if (parameters != null)
            {
                // Expects the parsed statement to have a table with a cross apply. That function's
                // existing parameters are cleared and replaced, in order, by constant columns that
                // carry each value with its Wt() type.
                var sqlCrossApply = parser.GetStatement().GetTable().GetCrossApply();
                var applyParams = sqlCrossApply.GetTableValuedFunction().GetParameters();
                applyParams.Clear();

                for (var i = 0; i < parameters.Length; i++)
                {
                    ResultValue parameter = parameters[i];
                    Object v = parameter.Kf();
                    var constantColumn = new EvdeFen.Sql.SqlConstantColumn(new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(parameter.Wt(), v, null)));
                    applyParams.Add((SqlExpression)constantColumn);
                }
            }

            // Normalizes the edited parse tree, not the raw text, against the connection using the
            // default normalization set.
            var normalization = EvdeFen.Sql.NormalizationOption.BuildNormalizationOption(EvdeFen.Sql.NormalizationOption.DEFAULT_NORMALIZATIONS);
            EvdeFen.Sql.SqlParser.Normalize(parser, (EvdeFen.Sql.IDataConnection)this.connection, normalization);

            return this.dataAccess.CreateStatement(new EvdeFen.Sql.SQLQuery(parser, 1));
        }

        /**
         * @brief Builds the cross apply query text from the column names and the table.
         */
        protected override void Configure(CommandContext command)
        {
            // Query parameters are captured here and reused by every later ExecuteQuery call.
            this.queryParameters = command.oD().rs();

            // Arguments are laid out as column count, column names, parameter count, parameter
            // values, then table name, and position jumps past each group. With 2 columns and 1
            // parameter: count at 0, names at 1-2, parameter count at 3, value at 4, table name at
            // 5.
            int position = 0;
            ResultValue columnExp = this.GetConstantArgument(position);
            // The unboxing cast throws InvalidCastException unless the constant holds a boxed int.
            // The same holds for the parameter count, and for the string casts of the names and
            // table name.
            this.columnCount = (int)columnExp.Kf();
            position += columnCount + 1;

            ResultValue parmExp = this.GetConstantArgument(position);
            this.parameterCount = (int)parmExp.Kf();
            position += parameterCount + 1;

            ResultValue tableExp = this.GetConstantArgument(position);
            String tableName = (string)tableExp.Kf();

            var buf = new SqlTextBuilder("SELECT ");

            // Column names come from positions 1 through columnCount and are joined with commas
            // and no spaces.
            for (var i = 0; i < this.columnCount; i++)
            {
                if (i > 0)
                {
                    buf.Uj(",");
                }
                ResultValue exp = this.GetConstantArgument(i + 1);
                String column = (string)exp.Kf();
                buf.Uj(column);
            }

            // The table name is appended directly after #DUMMY, so columns a and b with table T
            // give "SELECT a,b FROM #DUMMYT".
            buf.Uj(" FROM ").Uj("#DUMMY");
            buf.Uj(tableName);

            this.sqlText = buf.ToString();
        }

        /**
         * @brief Gets the column info of the cross apply result.
         */
        protected override EvdeFen.Sql.ColumnInfo[] GetColumnMetadata()
        {
            // The statement is built and run in mode 2 only to read result metadata; no rows are
            // read here.
            var statement = this.BuildStatement();
            var apply = statement.GetQuery().GetQuery().GetStatement().GetTable().GetCrossApply();
            // The cross-apply alias is passed as both table-name arguments of each rebuilt column
            // entry.
            String queryAlias = apply.GetAlias();

            var resultSet = this.dataAccess.ExecuteQuery(statement, this.queryParameters, 2);
            // A null result set, like null metadata below, yields an empty column array rather
            // than an error.
            if (resultSet == null)
            {
                return new EvdeFen.Sql.ColumnInfo[0];
            }

            try
            {
                EvdeFen.Sql.ColumnInfo[] metaData = resultSet.GetMetadata();
                if (metaData == null)
                {
                    return new EvdeFen.Sql.ColumnInfo[0];
                }

                var metas = new EvdeFen.Sql.ColumnInfo[metaData.Length];
                for (int i = 0; i < metaData.Length; i++)
                {
                    var _metaData = metaData[i];
                    var meta = EvdeFen.Sql.MetaInfo.CreateFrom(_metaData.GetOrdinal(), queryAlias, queryAlias, _metaData.GetColumnName(), _metaData.GetColumnAlias(), _metaData);
                    metas[i] = meta;
                }
                return metas;
            }
            finally
            {
                // Runs on every path once a result set exists, including the early return for null
                // metadata and any exception while copying.
                resultSet.Close();
            }
        }

        /**
         * @brief Executes the cross apply query.
         */
        protected override EvdeFen.Sql.IResultSet ExecuteReader(ReaderRequest request)
        {
            // Rebuilds the statement from the current arguments and runs it in mode 0; the result
            // set is returned without being closed here.
            var statement = this.BuildStatement();
            return this.dataAccess.ExecuteQuery(statement, this.queryParameters, 0);
        }

        /**
         * @brief Reads a value of the result.
         */
        protected override ResultValue ReadValue(EvdeFen.Sql.IResultSet resultSet, int index)
        {
            // The column's data type is looked up from metadata on each call and used both to read
            // the value and to type the RowValue.
            var rType = resultSet.GetMetadata()[index].GetDataType();
            Object rValue = resultSet.GetValue(index, rType);
            return new RowValue(rValue, rType, this.context.rU());
        }
    }

    /// <summary>
    /// Implements IDataAccess with no behaviour: lookups return empty arrays; statement, query,
    /// prepare and next calls return null; flags return false or 0; and actions do nothing.
    /// </summary>
    internal sealed class NullDataAccess : EvdeFen.Sql.IDataAccess
    {
        public IDataAccess GetNext()
        {
            return null;
        }
        public int GetIsolationLevel()
        {
            return 0;
        }
        public bool GetAutoCommit()
        {
            return false;
        }
        public CatalogInfo[] GetCatalogs()
        {
            return new CatalogInfo[0];
        }
        public SchemaInfo[] GetSchemas(string catalog)
        {
            return new SchemaInfo[0];
        }
        public TableInfo[] GetTables(string catalog, string schema, string table, string[] types)
        {
            return new TableInfo[0];
        }
        public ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            return new ColumnInfo[0];
        }
        public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table)
        {
            return new PrimaryKeyInfo[0];
        }
        public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int type)
        {
            return new ForeignKeyInfo[0];
        }
        public IndexInfo[] GetIndexes(string catalog, string schema, string table)
        {
            return new IndexInfo[0];
        }
        public SpInfo[] GetProcedures(string catalog, string schema, string procedure)
        {
            return new SpInfo[0];
        }
        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
        {
            return new SpParameterInfo[0];
        }
        public IDataStatement CreateStatement(SQLQuery query)
        {
            return null;
        }
        public PreparedResult PrepareQuery(IDataStatement statement)
        {
            return null;
        }
        public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int mode)
        {
            return null;
        }
        public void TestConnection()
        {
        }
        public void Connect()
        {
        }
        public void Disconnect()
        {
        }
        public void Reset()
        {
        }
        public void SetAutoCommit(bool autoCommit)
        {
        }
        public void BeginTransaction()
        {
        }
        public void CommitTransaction()
        {
        }
        public void RollbackTransaction()
        {
        }
        public void SetIsolationLevel(int level)
        {
        }
        public void CancelQuery(IDataStatement statement)
        {
        }
    }
}
