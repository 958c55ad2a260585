/*
 * Runs a cross-apply table-valued function for each input row by rebuilding a SQL query from
 * positional parameters. Prepare must run first: it reads the column count, the column names, the
 * function parameter count and a trailing clause, and stores a SELECT over #DUMMY in queryText.
 * CreateStatement parses that text and replaces the cross-apply function's arguments with
 * constants taken from the current row. It then normalizes the query and wraps it as a statement.
 * GetColumns and ExecuteReader both build their query through CreateStatement, and ReadValue
 * converts each result cell using its column's metadata type.
 */
using System;

using EvdeFen.Sql;

namespace SharePointDataProvider
{
	internal class TableValueFunctionReader : DataReaderBase
	{
		public static string FunctionName = "CA_TABLEVALUE";
		public static string ErrorMessage = "Cross apply function error";
		private string queryText;
		private IDataAccess dataAccess;
		private QueryParameterCollection queryParameters;
		private int functionParameterCount;
		private int columnCount;
		private ContextBase connectionContext;
		/// <summary>
		/// Row that supplies the function arguments; ExecuteReader sets it before CreateStatement
		/// reads it.
		/// </summary>
		private DataRow currentRow;

        public TableValueFunctionReader(string name, ParameterDescriptor descriptor, ContextBase context)
            : base(name, descriptor)
        {
            dataAccess = new DataAccessor(context, null);
            connectionContext = context;
        }

        /// <summary>
        /// Throws with ErrorMessage when index is not below Hm() or when the descriptor fails Vn();
        /// otherwise returns the descriptor itself as a TypedValue.
        /// </summary>
        private TypedValue GetParameter(int index)
        {
            bool valid = Hm() > index;
            if (!valid)
            {
                throw new Exception(ErrorMessage);
            }
            ParameterDescriptor descriptor = am(index);
            valid = descriptor.Vn();
            if (!valid)
            {
                throw new Exception(ErrorMessage);
            }
            TypedValue value = (TypedValue)descriptor;
            return value;
        }

        private IDataStatement CreateStatement()
        {
            // Arguments follow the column-count slot, the column names and the parameter-count
            // slot. With columnCount 2, they start at index 4.
            StatementBuilder builder = d(currentRow);
            TypedValue[] arguments = new TypedValue[functionParameterCount];
            for (int i = 0; i < functionParameterCount; i++)
            {
                int index = i + columnCount + 2;
                arguments[i] = builder.am(index);
            }
            SqlParser parser = SqlParser.Parse(queryText);
            bool hasArguments = arguments != null;
            if (hasArguments)
            {
                SqlCrossApply crossApply = parser.GetStatement().GetTable().GetCrossApply();
                SqlCollection<SqlExpression> parameters = crossApply.GetTableValuedFunction().GetParameters();
                // The parsed function's original arguments are dropped so that only this row's
                // values are passed.
                parameters.Clear();
                for (int i = 0; i < arguments.Length; i++)
                {
                    TypedValue argument = arguments[i];
                    object argumentValue = argument.Hi();
                    // Each argument becomes a constant expression that keeps its own type from
                    // HD() and its value from Hi().
                    SqlConstantColumn constant = new SqlConstantColumn(new SqlValueExpression(new SqlValue(argument.HD(), argumentValue, (SourceDataTimeFormats)null)));
                    parameters.Add(constant);
                }
            }
            String[] normalizations = NormalizationOption.DEFAULT_NORMALIZATIONS;
            NormalizationOption option = NormalizationOption.BuildNormalizationOption(normalizations);
            // Normalization runs on the parser after the arguments are replaced, so the new
            // constants are normalized too.
            SqlParser.Normalize(parser, connectionContext, option);
            IDataStatement statement = dataAccess.CreateStatement(new SQLQuery(parser, 1));
            return statement;
        }

        protected override void Prepare(ExecutionContext executionContext)
        {
            queryParameters = executionContext.kk().Un();
            int offset = 0;
            TypedValue columnCountValue = GetParameter(offset);
            columnCount = (int)columnCountValue.Hi();
            // Skips the column-name slots plus the count slot. With 2 columns, the parameter count
            // is read at index 3.
            offset += columnCount + 1;
            TypedValue parameterCountValue = GetParameter(offset);
            functionParameterCount = (int)parameterCountValue.Hi();
            // With 1 function parameter, offset becomes 3 + 1 + 1 = 5, the index of the clause
            // string.
            offset += functionParameterCount + 1;
            TypedValue clauseValue = GetParameter(offset);
            string clause = (string)clauseValue.Hi();
            CamlBuilder query = new CamlBuilder("SELECT ");
            for (int column = 0; column < columnCount; column++)
            {
                // Column names are comma-separated with no spaces, e.g. "SELECT a,b".
                if (column > 0)
                {
                    query.JJ(",");
                }
                var columnValue = GetParameter(column + 1);
                string columnName = (string)columnValue.Hi();
                query.JJ(columnName);
            }
            // The clause text is appended directly after "#DUMMY", so any separating space must
            // come from the clause itself.
            query.JJ(" FROM ").JJ("#DUMMY");
            query.JJ(clause);
            queryText = query.ToString();
        }

        protected override ColumnInfo[] GetColumns()
        {
            IDataStatement dataStatement = CreateStatement();
            // The cross-apply alias is later recorded as the table name on every returned column.
            string alias = dataStatement.GetQuery().GetQuery().GetStatement().GetTable().GetCrossApply().GetAlias();
            IResultSet resultSet = dataAccess.ExecuteQuery(dataStatement, queryParameters, 2);
            if (resultSet == null)
            {
                // A missing result set yields no columns instead of an error.
                return new ColumnInfo[0];
            }

            try
            {
                ColumnInfo[] metadata = resultSet.GetMetadata();
                if (metadata == null)
                {
                    return new ColumnInfo[0];
                }

                ColumnInfo[] array = new ColumnInfo[metadata.Length];
                for (int num = 0; num < metadata.Length; num++)
                {
                    ColumnInfo columnInfo = metadata[num];
                    // Each column is copied with its ordinal, name and alias unchanged, but is
                    // attributed to the cross-apply alias.
                    ColumnInfo columnInfo2 = MetaInfo.CreateFrom(columnInfo.GetOrdinal(), alias, alias, columnInfo.GetColumnName(),
                        columnInfo.GetColumnAlias(), columnInfo);
                    array[num] = columnInfo2;
                }

                return array;
            }
            finally
            {
                // The result set is closed on every path once metadata has been read, including
                // the early return for null metadata.
                resultSet.Close();
            }
        }
        protected override IResultSet ExecuteReader(DataRow row)
        {
            // Must be set before CreateStatement, which reads this row's values for the function
            // arguments.
            currentRow = row;
            IDataStatement dataStatement = CreateStatement();
            IResultSet resultSet = dataAccess.ExecuteQuery(dataStatement, queryParameters, 0);
            return resultSet;
        }

        protected override TypedValue ReadValue(IResultSet resultSet, int ordinal)
        {
            // The column's declared data type decides how GetValue reads the cell, and that type
            // is kept in the returned DataValue.
            int dataType = resultSet.GetMetadata()[ordinal].GetDataType();
            object value = resultSet.GetValue(ordinal, dataType);
            TypedValue result = new DataValue(value, dataType);
            return result;
        }

	}
}
