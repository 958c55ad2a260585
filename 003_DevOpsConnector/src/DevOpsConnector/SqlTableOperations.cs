/*
 * Static helpers that build SQL statements through the EvdeFen.Sql object model (or, for MERGE, as
 * raw text), parse the text into an SQLQuery and run it on the given accessor. The executing
 * helpers share one pattern: create a statement, execute it with an empty parameter collection,
 * then close the result set and the statement in a finally block, result set first. The column
 * helpers resolve names to indexes and indexes back to ColumnInfo arrays, and the type helpers map
 * integer types to wider or unsigned forms. CopyRowsToTable and DeleteAllRows are what
 * TableBackupOperation calls to back up and restore a table.
 */
using EvdeFen.Sql;
using EvdeFen.Cache;

using System;

namespace DevOpsConnector {
	internal sealed class SqlTableOperations /* Bulk Operations */ {
		/// <summary>
		/// With matchCase set, two nulls match, a null never matches a non-null, and otherwise an
		/// ordinal Equals is used; without it the comparison goes to StringUtil.EqualsIgnoreCase.
		/// </summary>
		public static bool MatchColumnName(string value, string other, bool matchCase) {
			return matchCase ? value == null ? other == null : value.Equals(other) : StringUtil.EqualsIgnoreCase(value, other);
		}

		/// <summary>
		/// Returns the index of the first column whose alias (or, when the alias is null, whose
		/// name) matches, or -1. An alias hides the underlying name: a column named "id" aliased
		/// "x" is found by "x" but not by "id".
		/// </summary>
		public static int FindColumnIndex(ColumnInfo[] columns, string name, bool matchCase) {
			int index = 0;
			foreach(ColumnInfo columnInfo in columns) {
				if(columnInfo.GetColumnAlias() != null) {
					if(MatchColumnName(name, columnInfo.GetColumnAlias(), matchCase)) {
						return index;
					}
				} else {
					if(MatchColumnName(name, columnInfo.GetColumnName(), matchCase)) {
						return index;
					}
				}

				index++;
			}
			return -1;
		}

		/// <summary>
		/// Create a table with nullable columns built from the given column information.
		/// </summary>
		/// <param name="statement"></param>
		/// <param name="table"></param>
		/// <param name="columns"></param>
		/// <param name="tableType"></param>
		/// <param name="commitType"></param>
		/// <param name="options"></param>
		public static void CreateBackupTable(IDataAccessor statement, SqlTable table, ColumnInfo[] columns, string tableType, string commitType, QueryContext options) {
			SqlCollection<SqlColumnDefinition> columnDefinitionCollection = new SqlCollection<SqlColumnDefinition>();

			for(int i = 0; i < columns.Length; i++) {
				ColumnInfo ci = columns[i];
				SqlColumnDefinition cd = ColumnDefinitionFactory.CreateColumnDefinition(ci);

				cd.IsNullable = true;

				// The isUnsigned entry is read with false passed as the fallback value.
				if(statement.GetTableOptions().SupportsUnsigned && StringUtil.ToBoolean(ci.GetExtraInfo("isUnsigned"), false)) {
					cd.DataType = ToUnsignedTypeName(cd.DataType);
				}

				if(options.TempTableKeyMode == 1) {
					cd.IsKey = false;
				}

				columnDefinitionCollection.Add(cd);
			}

			SqlCreateTableStatement sqlCreateTableStatement = new SqlCreateTableStatement(null);
			sqlCreateTableStatement.SetTable(table);
			sqlCreateTableStatement.SetTableType(tableType);
			sqlCreateTableStatement.SetCommitType(commitType);
			foreach (SqlColumnDefinition definition in columnDefinitionCollection) sqlCreateTableStatement.SetColumnDefinition(definition);

			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder("Sqlite");
			// The built SQL text is parsed back into an SQLQuery before execution, as in every
			// helper here.
			SQLQuery sqlQuery = new SQLQuery(SqlParser.Parse(sqlBuilder.Build(sqlCreateTableStatement)));

			IDataStatement statementQuery = null;
			IResultSet resultsQuery = null;

			try {
				statementQuery = statement.CreateStatement(sqlQuery);
				resultsQuery = statement.ExecuteQuery(statementQuery, new QueryParameterCollection(), 0);

			} finally {
				// The result set is closed before its statement, and Close failures are swallowed
				// so they never hide an exception thrown by ExecuteQuery.
				if(resultsQuery != null) {
					try {
						resultsQuery.Close();
					} catch(Exception ignoreException) {
					}
				}

				if(statementQuery != null) {
					try {
						statementQuery.Close();
					} catch(Exception ignoreException) {
					}
				}
			}
		}

		/// <summary>
		/// A table counts as present only when its column list is non-null and non-empty; any
		/// exception from the lookup is reported as false instead of being thrown.
		/// </summary>
		public static bool TableExists(IDataAccess dataAccess, SqlTable sqlTable) {
			try {
				ColumnInfo[] columns = dataAccess.GetColumns(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName());
				return columns != null && columns.Length > 0;

			} catch(Exception) {
				return false;
			}
		}

		/// <summary>
		/// Errors from building or executing the DROP reach the caller; only Close errors are
		/// ignored.
		/// </summary>
		public static void DropTable(IDataAccess dataAccess, SqlTable sqlTable) {
			SqlDropStatement sqlDropStatement = new SqlDropStatement(null);
			sqlDropStatement.SetTable(sqlTable);

			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlDropStatement);

			SQLQuery sqlQuery = new SQLQuery(SqlParser.Parse(sqlBuilder.Build()));

			IDataStatement statementQuery = null;
			IResultSet resultsQuery = null;

			try {
				statementQuery = dataAccess.CreateStatement(sqlQuery);
				resultsQuery = dataAccess.ExecuteQuery(statementQuery, new QueryParameterCollection(), 0);

			} finally {
				if(resultsQuery != null) {
					try {
						resultsQuery.Close();
					} catch(Exception ignoreException) {
					}
				}

				if(statementQuery != null) {
					try {
						statementQuery.Close();
					} catch(Exception ignoreException) {
					}
				}
			}
		}

		/// <summary>
		/// Only the name part of newName is used, so any catalog or schema on newName is ignored.
		/// </summary>
		public static void RenameTable(RealDbDataAccess connection, SqlTable name, SqlTable newName) {
			SqlAlterTableStatement sqlAlterTableStatement = new SqlAlterTableStatement(null);

			ReNameTableAction action = new ReNameTableAction(new SqlTable(newName.GetName()));
			sqlAlterTableStatement.SetAlterTableAction(action);
			sqlAlterTableStatement.SetTable(name);

			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlAlterTableStatement);

			SQLQuery sqlQuery = new SQLQuery(SqlParser.Parse(sqlBuilder.Build()));

			IDataStatement statementQuery = null;
			IResultSet resultsQuery = null;

			try {
				statementQuery = connection.CreateStatement(sqlQuery);
				resultsQuery = connection.ExecuteQuery(statementQuery, new QueryParameterCollection(), 0);

			} finally {
				// Unlike the other helpers, Close errors are not caught here and reach the caller.
				if(resultsQuery != null) {
					resultsQuery.Close();
				}

				if(statementQuery != null) {
					statementQuery.Close();
				}
			}
		}

		public static void DeleteAllRows(RealDbDataAccess connection, SqlTable sqlTable) {
			// No condition is set on the DELETE, so every row of the table is removed.
			SqlDeleteStatement sqlDeleteStatement = new SqlDeleteStatement(null);
			sqlDeleteStatement.SetTable(sqlTable);

			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlDeleteStatement);

			SQLQuery sqlQuery = new SQLQuery(SqlParser.Parse(sqlBuilder.Build()));

			IDataStatement statementQuery = null;
			IResultSet resultsQuery = null;

			try {
				statementQuery = connection.CreateStatement(sqlQuery);
				resultsQuery = connection.ExecuteQuery(statementQuery, new QueryParameterCollection(), 0);

			} finally {
				if(resultsQuery != null) {
					try {
						resultsQuery.Close();
					} catch(Exception ignoreException) {
					}
				}

				if(statementQuery != null) {
					try {
						statementQuery.Close();
					} catch(Exception ignoreException) {
					}
				}
			}
		}

		/// <summary>
		/// Copies every row from name into name2 with a single INSERT ... SELECT run by the
		/// database. The column list is read from the source table and used on both sides, so name2
		/// must have a column with each of those names.
		/// </summary>
		public static void CopyRowsToTable(RealDbDataAccess connection, SqlTable name, SqlTable name2) {
			ColumnInfo[] columns = connection.GetColumns(name.GetCatalog(), name.GetSchema(), name.GetName());

			SqlCollection<SqlColumn> sqlColumCollections = new SqlCollection<SqlColumn>();

			for(int i = 0; i < columns.Length; i++) {
				ColumnInfo columnInfo = columns[i];
				// Plain column names are used, not aliases, and the same SqlColumn objects go into
				// both the SELECT and the INSERT lists.
				SqlGeneralColumn sqlColumn = new SqlGeneralColumn(columnInfo.GetColumnName());
				sqlColumCollections.Add(sqlColumn);
			}

			SqlSelectStatement sqlSelectStatement = new SqlSelectStatement(null);
			sqlSelectStatement.SetColumns(sqlColumCollections);
			sqlSelectStatement.SetTable(name);

			SqlInsertStatement sqlInsertSelectStatement = new SqlInsertStatement(null);
			sqlInsertSelectStatement.SetTable(name2);
			sqlInsertSelectStatement.SetColumns(sqlColumCollections);
			sqlInsertSelectStatement.SetSelect(sqlSelectStatement);

			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlInsertSelectStatement);

			SQLQuery sqlQuery = new SQLQuery(SqlParser.Parse(sqlBuilder.Build()));

			IDataStatement sourceStatementQuery = null;
			IResultSet sourceResultsQuery = null;

			try {
				sourceStatementQuery = connection.CreateStatement(sqlQuery);
				sourceResultsQuery = connection.ExecuteQuery(sourceStatementQuery, new QueryParameterCollection(), 0);

			} finally {
				if(sourceResultsQuery != null) {
					try {
						sourceResultsQuery.Close();
					} catch(Exception ignoreException) {
					}
				}

				if(sourceStatementQuery != null) {
					try {
						sourceStatementQuery.Close();
					} catch(Exception ignoreException) {
					}
				}
			}
		}

		/// <summary>
		/// Merge the rows of the source table into the temporary table.
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="sourceTable"></param>
		/// <param name="primaryKeys"></param>
		/// <param name="tempTable"></param>
		/// <param name="options"></param>
		public static void MergeTable(RealDbDataAccess connection, SqlTable sourceTable, ColumnInfo[] primaryKeys, SqlTable tempTable, QueryContext options) {
			string sourceTableName = connection.BuildTableName(sourceTable);
			string sourceAlias = "S";
			string tempTableName = connection.BuildTableName(tempTable);
			string targetAlias = "D";

			SqlTextBuilder keyCondition = new SqlTextBuilder(), otherCondition = new SqlTextBuilder();
			SqlTextBuilder updateSet = new SqlTextBuilder(), insertColumns = new SqlTextBuilder(), insertValues = new SqlTextBuilder();

			bool isKey = false;

			// Every entry of primaryKeys is used: each one lands in exactly one of keyCondition or
			// otherCondition, non-key entries also go into updateSet, and all entries go into the
			// insert lists.
			foreach(ColumnInfo columnInfo in primaryKeys) {
				string columnName = (connection.QuoteIdentifier(columnInfo.GetColumnName()));
				string targetColumnName = columnName;

				isKey = false;

				if(IsKeyColumn(columnInfo, options)) {
					if(keyCondition.Length() > 0) {
						keyCondition.Append(" AND ");
					}
					keyCondition.Append(targetAlias).Append(".").Append(targetColumnName);
					keyCondition.Append("=");
					keyCondition.Append(sourceAlias).Append(".").Append(columnName);

					isKey = true;
				} else {
					if(otherCondition.Length() > 0) {
						otherCondition.Append(" AND ");
					}
					otherCondition.Append(targetAlias).Append(".").Append(targetColumnName);
					otherCondition.Append("=");
					otherCondition.Append(sourceAlias).Append(".").Append(columnName);
				}

				if(!isKey) {
					if(updateSet.Length() > 0) {
						updateSet.Append(", ");
					}
					updateSet.Append(targetAlias).Append(".").Append(targetColumnName);
					updateSet.Append("=");
					updateSet.Append(sourceAlias).Append(".").Append(columnName);
				}

				if(insertColumns.Length() > 0) {
					insertColumns.Append(", ");
				}
				insertColumns.Append(targetColumnName);

				if(insertValues.Length() > 0) {
					insertValues.Append(", ");
				}
				insertValues.Append(sourceAlias).Append(".").Append(columnName);
			}

			// A key column group, when enabled on the connection and given in the options,
			// replaces keyCondition with the group's key columns; updateSet is not rebuilt, so it
			// still follows IsKeyColumn.
			if(connection.tableOptions.UseKeyColumnGroup && options.KeyColumnGroup != null) {
				keyCondition = new SqlTextBuilder();

				ColumnGroup columnGroup = (ColumnGroup)options.KeyColumnGroup;
				int count = columnGroup.Count();

				for(int i = 0; i < count; i++) {
					string columnName = connection.QuoteIdentifier(columnGroup.GetColumnName(i));
					string targetColumnName = columnName;

					if(columnGroup.IsKey(i)) {
						if(keyCondition.Length() > 0) {
							keyCondition.Append(" AND ");
						}
						keyCondition.Append(targetAlias).Append(".").Append(targetColumnName);
						keyCondition.Append("=");
						keyCondition.Append(sourceAlias).Append(".").Append(columnName);
					}
				}
			}

			// MERGE INTO DestinationTable D
			// USING SourceTable S ON （D.column_one = S.column_one AND D.column_two = S.column_two)
			// WHEN MATCHED THEN
			// UPDATE SET D.column_one = S.column_one,
			// 						D.column_two = S.column_two
			// WHEN NOT MATCHED THEN
			// INSERT (column_one, column_two)
			// VALUES (S.column_one, S.column_two);
			// 
			// 
			// MERGE INTO DestinationTable D
			// USING SourceTable S ON （D.column_one = S.column_one)
			// WHEN MATCHED THEN
			// UPDATE SET D.column_two = S.column_two
			// WHEN NOT MATCHED THEN
			// INSERT (column_one, column_two)
			// VALUES (S.column_one, S.column_two);

			SqlTextBuilder mergeSql = new SqlTextBuilder();
			// The ON clause falls back to matching on all non-key columns when no key condition
			// was built, for example with KeyColumnMode 1 and no matching KeyColumnNames.
			mergeSql.Append("MERGE INTO ").Append(tempTableName).Append(" AS ").Append(targetAlias)
				.Append(" USING ").Append(" ").Append(sourceTableName).Append(" AS ").Append(sourceAlias)
				.Append(" ON (").Append((keyCondition.Length() > 0 ? keyCondition : otherCondition)).Append(")")
				.Append(" WHEN MATCHED THEN")
				.Append(" UPDATE SET ").Append(updateSet)
				.Append(" WHEN NOT MATCHED THEN")
				.Append(" INSERT (").Append(insertColumns).Append(")")
				.Append(" VALUES (").Append(insertValues).Append(");");

			SQLQuery sqlQuery = new SQLQuery(SqlParser.Parse(mergeSql.ToString()));

			IDataStatement statementQuery = null;
			IResultSet resultsQuery = null;

			try {
				statementQuery = connection.CreateStatement(sqlQuery);
				resultsQuery = connection.ExecuteQuery(statementQuery, new QueryParameterCollection(), 0);

			} finally {
				if(resultsQuery != null) {
					try {
						resultsQuery.Close();
					} catch(Exception ignoreException) {
					}
				}

				if(statementQuery != null) {
					try {
						statementQuery.Close();
					} catch(Exception ignoreException) {
					}
				}
			}
		}

		/// <summary>
		/// Maps indexes, as returned by FindColumnIndex, back to columns in the given order and
		/// drops -1 entries: [2, -1, 0] yields { allColumns[2], allColumns[0] }. A repeated index
		/// repeats its column.
		/// </summary>
		public static ColumnInfo[] SelectColumns(ColumnInfo[] allColumns, int[] columnIndexes) {
			ItemList<ColumnInfo> columns = new ItemList<ColumnInfo>();

			for(int i = 0; i < columnIndexes.Length; i++) {
				if(columnIndexes[i] == -1) {
					continue;
				}
				columns.Add(allColumns[columnIndexes[i]]);
			}

			return columns.ToArray();
		}

		/// <summary>
		/// Returns the next wider type code, one step at a time: TINYINT to SMALLINT, SMALLINT to
		/// INTEGER, INTEGER to BIGINT; BIGINT and all other codes come back unchanged.
		/// </summary>
		public static int NextUnsignedTypeCode(int dataType) {
			switch(dataType) {
				case Types.TINYINT:
					return Types.SMALLINT;

				case Types.SMALLINT:
					return Types.INTEGER;

				case Types.INTEGER:
					return Types.BIGINT;

				default:
					return dataType;
			}
		}

		/// <summary>
		/// Maps a type name to its UNSIGNED form by way of its type code, so any name that resolves
		/// to INTEGER gives "UNSIGNED INTEGER"; names that resolve to none of the four integer
		/// codes are returned as given.
		/// </summary>
		public static string ToUnsignedTypeName(string dataType) {
			int typeCode = SqlUtilities.GetTypeCode(dataType);

			switch(typeCode) {
				case Types.TINYINT:
					return "UNSIGNED TINYINT";

				case Types.SMALLINT:
					return "UNSIGNED SMALLINT";

				case Types.INTEGER:
					return "UNSIGNED INTEGER";

				case Types.BIGINT:
					return "UNSIGNED BIGINT";

				default:
					return dataType;
			}
		}

		/// <summary>
		/// With KeyColumnMode 1 a column is a key only if its name is in KeyColumnNames, compared
		/// ignoring case, and a null list means no keys; any other mode uses the column's own key
		/// flag.
		/// </summary>
		public static bool IsKeyColumn(ColumnInfo columnInfo, QueryContext options) {
			if(options.KeyColumnMode == 1) {
				string columnName = columnInfo.GetColumnName();

				if(options.KeyColumnNames != null) {
					foreach(string s in options.KeyColumnNames) {
						if(StringUtil.EqualsIgnoreCase(columnName, s)) {
							return true;
						}
					}
				}
				return false;

			} else {
				return columnInfo.GetIsKey();
			}
		}

	}
}
