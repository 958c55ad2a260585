/*
 * Updates existing target rows from a result set, executing one UPDATE per source row.
 * BuildUpdateSql produces a statement that sets the non-key columns and matches on the key
 * columns. Write parses that statement once and maps each of its parameters back to a result-set
 * column. Then, for every row, it fills the parameters, executes a fresh statement and adds the
 * affected-row count to the result. The loop runs under the att.a() lock and, when options.bwi is
 * true, inside one transaction that any failing row rolls back.
 */
using System;
using System.Data.Common;
using EvdeFen.Sql;

namespace DevOpsConnector
{
	// Upsert Mode.
	internal sealed class DuplicateUpdater : BulkLoaderBase
	{
		// Constructors.
		public DuplicateUpdater(RealDbDataAccess fb, ILogger logger, int tableType) : base(fb, logger, tableType)
		{
		}
		public override MergeResult Write(IResultSet rs, SqlTable table, ColumnInfo[] columnInfos, int[] columnIndexes, MergeOptions options)
		{
			MergeResult result = new MergeResult();
			lock (att.a())
			{
				String updateQuery = BuildUpdateSql(table, columnInfos, columnIndexes);
				SqlParser parser = SqlParser.Parse(updateQuery);
				QueryParameterCollection parameters = new QueryParameterCollection();
				RebuildOptions defaultOption = att.BuildRebuildOptions();
				// GetTableOptions().x chooses between the raw parameter names and the form
				// GetValueAsNamedParameter produces with the rebuild options.
				bool useParameterNames = att.GetTableOptions().x;

				// parameterNames keeps the raw names in the parser's order, parallel to
				// parameters, so index i refers to the same parameter in both collections.
				ItemList<string> parameterNames = new ItemList<string>();


                foreach (SqlValueExpression parameterExpr in parser.GetStatement().GetParameterList())
                {
                    parameterNames.Add(parameterExpr.GetParameterName());
                    parameters.Add(new QueryParameter(useParameterNames ? parameterExpr.GetParameterName() : parameterExpr.GetValueAsNamedParameter(defaultOption), null));
                }

                ColumnInfo[] metadata = rs.GetMetadata();
				// keyIndices[i] is the first position j in columnIndexes for which StringUtil.q
				// returns true, given parameter i's name and "p" followed by columnIndexes[j].
				// BuildUpdateSql names its parameters that way; for example, column index 2 gives
				// @p2. A parameter with no match keeps -1, which would index columnIndexes out of
				// range in the row loop.
				int[] keyIndices = new int[parameters.Size()];
				for (int i = 0; i < parameters.Size(); ++i)
				{
					String parameterName = parameterNames.ItemAt(i);
					keyIndices[i] = -1;
					for (int j = 0; j < columnIndexes.Length; ++j)
					{
						if (StringUtil.q(parameterName, 1, "p" + columnIndexes[j], 0))
						{
							keyIndices[i] = j; // Index in the metadata.
							break;
						}
					}
				}
				// sourceIndexes maps each target column to its position in the result-set
				// metadata, using options.U in the lookup. When the result is -1, the row loop
				// binds null for that parameter and logs it as <UNKNOWN>.
				int[] sourceIndexes = new int[columnInfos.Length];
				for (int i = 0; i < columnInfos.Length; ++i)
				{
					sourceIndexes[i] = SqlTableOperations.FindColumnIndex(rs.GetMetadata(), columnInfos[i].GetColumnName(), options.U);
				}

				// The parsed query is built once and reused, while a new statement is created from
				// it for each row.
				SQLQuery query = new SQLQuery(parser, 1);

                if (options.bwi)
                {
                    att.BeginTransaction();
                }

                att.xp(table);
                try
                {
                    while (rs.Next())
                    {
                        IDataStatement statement = null;
                        IResultSet resultSet = null;
                        try
                        {
                            SqlTextBuilder foreLogStringParameterColumns = null;
                            for (int i = 0; i < keyIndices.Length; ++i)
                            {
                                QueryParameter parameter = parameters.Get(i);
                                // Three lookups lead from a parameter to a value: keyIndices gives
                                // the position in columnIndexes, columnIndexes gives the target
                                // column, and sourceIndexes gives the result-set column. The data
                                // type comes from the target column, not from the source metadata.
                                int sourceIndex = sourceIndexes[columnIndexes[keyIndices[i]]];
                                Object val = null;
                                ColumnInfo columnInfo = null;

                                if (sourceIndex != -1)
                                {
                                    columnInfo = metadata[sourceIndex];
                                    val = rs.GetValue(sourceIndex);
                                }
                                parameter.SetValue(val);
                                parameter.SetDataType(columnInfos[columnIndexes[keyIndices[i]]].GetDataType());

                                if (this.T != null)
                                {
                                    // Parameter descriptions are built only when a logger exists,
                                    // separated by commas after the first entry.
                                    if (foreLogStringParameterColumns == null)
                                    {
                                        foreLogStringParameterColumns = new SqlTextBuilder();
                                    }
                                    else
                                    {
                                        foreLogStringParameterColumns.Uj(", ");
                                    }
                                    if (columnInfo == null)
                                    {
                                        foreLogStringParameterColumns.Uj(ExceptionFactory.S("[Parameter Column:{0}, DataType:{1}, Value:{2}]", new object[] { parameter.GetName(), "<UNKNOWN>", "<NULL>" }));
                                    }
                                    else
                                    {
                                        foreLogStringParameterColumns.Uj(ExceptionFactory.S("[Parameter Column:{0}, DataType:{1}, Value:{2}]", new object[] { columnInfo.GetColumnName(), columnInfo.GetDataType(), val == null ? "<NULL>" : val }));
                                    }
                                }
                            }
                            if (this.T != null)
                            {
                                this.T.Log(RealDbDataAccess.InfoLogLevel, "[" + att.GetUserConnectionId() + "|Q-Id]\t[SQL |Transc] ", ExceptionFactory.S("Prepared Parameters: {0}.", new object[] { foreLogStringParameterColumns.ToString() }), "SQL ", "Transc");
                            }
                            statement = att.CreateStatement(query);
                            resultSet = att.ExecuteQuery(statement, parameters, 0);
                            // Affected counts add up across rows. A source row that matches no
                            // target row contributes 0 and is not treated as an error.
                            result.a += resultSet.GetRowsAffected();

                        }
                        catch (Exception e)
                        {
                            if (this.T != null)
                            {
                                this.T.Log(2, "", "[" + att.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] Updating duplicate row is failed. Error:{0}", new String[] {
                                                                                                       StringUtil.LD(e),  "SQL ",
                                                                                                       "Transc"
                                                                                                 }, "SQL ", "Transc");
                            }
                            // The first failing row stops the loop, and the outer catch then rolls
                            // back if a transaction was opened.
                            throw;
                        }
                        finally
                        {
                            // The result set and statement are closed for every row, including a
                            // row that failed.
                            if (resultSet != null)
                            {
                                resultSet.Close();
                            }
                            if (statement != null)
                            {
                                statement.Close();
                            }
                        }
                    }
                    if (options.bwi)
                    {
                        att.CommitTransaction();
                    }
                }
                catch (Exception)
                {
                    if (options.bwi)
                    {
                        att.RollbackTransaction();
                    }
                    throw;
                }
                if (this.T != null)
                {
                    this.T.Log(5, "", "[" + att.GetUserConnectionId() + "|Q-Id]\t[{1}|{2}] Updating duplicate row is successful. Effected Row: {0}", new String[] {
                                                                                          result.a + "",  "SQL ",
                                                                                          "Transc"
                                                                                 }, "SQL ", "Transc");
                }
            }
            return result;
		}
		/// <summary>
		/// Always returns null.
		/// </summary>
		protected internal override String BuildEmptySql(SqlTable a, ColumnInfo[] b, int[] d, MergeOptions e)
		{
			String result = null; // No need.
			return result;
		}

		// Output $1: update sql statement.
		protected internal String BuildUpdateSql(SqlTable tableName, ColumnInfo[] insertColumns, int[] columnIndexes)
        {
            // Unlike the other builders, this loops over columnIndexes and numbers each parameter
            // by its column index, not its position. With id at index 0 as a key column and name
            // at index 2, columnIndexes {0, 2} gives SET name = @p2 WHERE id = @p0. Key columns go
            // only into the WHERE clause and non-key columns only into SET. With no key column,
            // the criteria passed on is null.
            SqlUpdateStatement update = new SqlUpdateStatement((Dialect)null);
			
            SqlCollection<SqlColumn> updateColumns = new SqlCollection<SqlColumn>();
			SqlConditionNode whereCondition = null; // Create where conditions.

			for (int i = 0; i < columnIndexes.Length; ++i)
			{
				if (columnIndexes[i] == -1)
				{
					continue;
				}

				ColumnInfo bind = insertColumns[columnIndexes[i]];
				if (bind.GetIsKey())
				{
                    SqlCriteria criteria = new SqlCriteria(new SqlGeneralColumn(bind.GetColumnName()), ComparisonType.EQUAL,
														 new SqlValueExpression("@p" + columnIndexes[i]));
					if (whereCondition == null)
					{
						whereCondition = criteria;
					}
					else 
					{
						whereCondition = new SqlCondition(whereCondition, SqlLogicalOperator.And, criteria);
					}
				}
				else
				{
                    SqlGeneralColumn updateColumn = new SqlGeneralColumn(bind.GetColumnName(), new SqlValueExpression("@p" + columnIndexes[i]));
                    updateColumns.Add(updateColumn);
				}
			}
			
			update.SetColumns(updateColumns);
			update.SetTable(tableName);
			update.SetCriteria(whereCondition);

			// Build the sql statement.
            SqlBuilder builder = SqlBuilder.CreateBuilder();
            // The text is produced by SqlBuilder, and Write parses it back with SqlParser to
            // obtain the parameter list.
            builder.SetStatement(update);
			String updateCommand = builder.Build();

			return updateCommand;
		}
	}
}
