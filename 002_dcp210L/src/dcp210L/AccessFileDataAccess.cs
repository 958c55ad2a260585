/*
 * Runs SQL statements against an Access database file through the IDataAccess interface. It opens
 * the file lazily in Connect and keeps it in database_ until Disconnect. ExecuteQuery inspects the
 * parsed statement, extracts the main table and the selected fields, and dispatches by statement
 * type to SELECT, INSERT, UPDATE, CREATE_TABLE, DROP or DELETE; each returns a result set. UPDATE
 * and DELETE find their target rows through GetResultSet, which hands WHERE conditions to the
 * SqlEngineDataAccess found further along the connection's chain. Two fields carry state between
 * nested calls: preparedViewComputation keeps SELECT off its view path during internal queries,
 * and viewResultSet, set by SELECT, receives per-row notices from INSERT, UPDATE and DELETE before
 * being cleared.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dcp210L {
	internal class AccessFileDataAccess : IDataAccess {

		/// <summary>
		/// Transactions and isolation levels are not handled here: the getters return fixed values
		/// and the setters, transaction calls and Reset do nothing.
		/// </summary>
		public bool GetAutoCommit() {
			return false;
		}

		public void SetAutoCommit(bool autoCommit) {
		}

		public void BeginTransaction() {
		}

		public void CommitTransaction() {
		}

		public void RollbackTransaction() {
		}

		public int GetIsolationLevel() {
			return 0;
		}

		public void SetIsolationLevel(int isolationLevel) {
		}

		public void Reset() {
		}

		/// <summary>
		/// Catalog, schema and procedure lookups return null rather than empty arrays, so callers
		/// must check for null.
		/// </summary>
		public CatalogInfo[] GetCatalogs() {
			return null;
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return null;
		}

		/// <summary>
		/// With types null, tables and views are both returned, views after tables. The TABLE check
		/// runs before the VIEW check, so when both pass only tables are returned. Types matching
		/// neither give an empty array.
		/// </summary>
		public TableInfo[] GetTables(string tableCatalog, string tableSchemaPattern, string tableType, string[] types) {
		    
			Connect();
			RtR<TableInfo> retval;
			if (types == null) {
				retval = database_.GetTables();
				retval.A((ICollection<TableInfo>) database_.GetViews());
			} else if (tZ.D(types, "TABLE", true)) {
				retval = database_.GetTables();
			} else if (tZ.D(types, "VIEW", true)) {
				retval = database_.GetViews();
			} else {
				retval = new RtR<TableInfo>();
			}
			return retval.h();
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string tableName) {
			Connect();
			return database_.GetColumns(tableName);
		}

		/// <summary>
		/// These lookups use database_ directly without calling Connect, so one of GetTables,
		/// GetColumns or ExecuteQuery must already have opened the database.
		/// </summary>
		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string tableName) {
			return database_.GetPrimaryKeys(tableName);
		}

		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string tableName, int relatedToWithSchema) {
			// relatedToWithSchema is reduced to a bool, and only the value 1 counts as true.
			return database_.GetForeignKeys(tableName, relatedToWithSchema == 1);
		}

		public IndexInfo[] GetIndexes(string catalog, string schema, string tableName) {
			return database_.GetIndexes(tableName);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procName) {
			return null;
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procName) {
			return null;
		}

		public IDataStatement CreateStatement(SQLQuery query) {
			// Every internal query in this class is wrapped through this method before being run.
			return new CR(conn, query);
		}

		public PreparedResult PrepareQuery(IDataStatement @params) {
			return null;
		}

		/// <exception cref="System.Exception"></exception>
		public IResultSet ExecuteQuery(IDataStatement @params, QueryParameterCollection p, int startIndex) {
			// Unsupported statements are rejected by CheckSupported before any field or table is
			// read. The main table name returned here is passed to every handler.
			Connect();
			SQLQuery query = @params.GetQuery();
			StatementInspector parser = new StatementInspector(query);
            
			parser.CheckSupported();

			// selFields receives one string array per selected column; update reads element 0 of
			// each as the column name.
			RtR<string[]> selFields = new RtR<string[]>();
			RtR<SqlExpression> selOpts = new RtR<SqlExpression>();
			string mainTable = parser.GetColumnsAndTable(selFields, selOpts);

			// Dispatch goes by the type of the parsed statement, tested in order; anything that is
			// not a select, insert, update, create table or drop must be a delete.
			SqlStatement existentStmt = query.GetQuery().GetStatement();
			if (existentStmt is SqlSelectStatement) {
				return SELECT(mainTable, selFields);
			} else if (existentStmt is SqlInsertStatement) {
				return INSERT((SqlInsertStatement) existentStmt, mainTable, selFields, p);
			} else if (existentStmt is SqlUpdateStatement) {
				return UPDATE((SqlUpdateStatement) existentStmt, mainTable, selFields, p);
			} else if (existentStmt is SqlCreateTableStatement) {
				return CREATE_TABLE((SqlCreateTableStatement) existentStmt, mainTable, selFields, p); 
			} else if (existentStmt is SqlDropStatement) {
				return DROP((SqlDropStatement) existentStmt, mainTable, selFields, p);
			} else {
				Asserts.IsTrue(existentStmt is SqlDeleteStatement, "Wrong statement type to treat");
				return DELETE((SqlDeleteStatement) existentStmt, mainTable, p);
			}
		}

		/// <summary>
		/// Evaluates each of the statement's column value expressions, in column order, through
		/// Value, so the list lines up by position with selFields when update consumes it. When row
		/// is given, expressions that depend on that row are worked out against it.
		/// </summary>
		private RtR<object> GetValues(SqlStatement stmt, QueryParameterCollection p, TableRow row = null) {
			RtR<object> values = new RtR<object>();
			foreach (SqlColumn col in stmt.GetColumns()) {
				object value = Value(col.GetValueExpr(), p, row);
				values.Add(value);
			}
			return values;
		}

		/// <summary>
		/// Used wherever this provider hands work to the SQL engine: WHERE filtering, INSERT ...
		/// SELECT, and expressions over row values.
		/// </summary>
		private SqlEngineDataAccess GetDataAccess() {
		    IDataAccess retval = ((Xv) conn).BD();
			
			// Walks the chain from the connection's first data access until it finds an SqlEngineDataAccess; a
			// null before that means none is present.
			while (retval != null && !(retval is SqlEngineDataAccess)) {
				retval = retval.GetNext();
			}
			if (!(retval is SqlEngineDataAccess)) {
				throw new Exception("The statement is not supported by provider");
			}
			return (SqlEngineDataAccess) retval;
		}

		/// <summary>
		/// Copies the current row of rs, all columns in ordinal order, into a list; the cursor must
		/// already be on a row.
		/// </summary>
		private RtR<object> ReadAllRs(IResultSet rs) {
			RtR<object> values = new RtR<object>();
			for (int i = 0; i < rs.GetColumnCount(); i++) {
				values.Add(rs.GetValue(i));
			}
			return values;
		}

		private IResultSet GetResultSet(SqlStatement @params, string internalName, QueryParameterCollection p) {
            
		    ChainedStringBuilder strQuery = new ChainedStringBuilder();
			// Only the hidden row column is selected, because UPDATE and DELETE cast column 0 of
			// each result row to TableRow and change that row object directly.
			strQuery.Append("SELECT [").Append(RECNO_COLUMN).Append("] FROM ").Append("[").Append(internalName).Append("]");

			IDataAccess driver = this as IDataAccess;
			string whereCondition = @params.GetCriteria() == null ? null : SqlBuilder.CreateBuilder().BuildCriteria(@params.GetCriteria());
		    
		    // With no WHERE clause the query goes back to this provider; a condition needs the
		    // next SqlEngineDataAccess in the chain, which throws if there is none.
		    if (!tZ.JS(whereCondition)){
		        driver = GetDataAccess();
				strQuery.Append(" WHERE ").Append(whereCondition);
			}
			
			SqlParser parser = SqlParser.Parse(strQuery.ToString());
			// The flag is raised while the query runs, so any SELECT reached through it reads the
			// table instead of a view. The old value is restored in finally, even on failure, so
			// nested calls see a consistent state.
			bool lastPreparedViewComputation = preparedViewComputation; 
			try {
				preparedViewComputation = true;
				return driver.ExecuteQuery(CreateStatement(new SQLQuery(parser, 1)), p, 0);
			} finally {
				preparedViewComputation = lastPreparedViewComputation;
			}
		}

		/// <summary>
		/// Cuts the name at its last '#': "ORDERS#2" becomes "ORDERS", "A#B#C" becomes "A#B", and a
		/// name without '#' is returned unchanged.
		/// </summary>
		private string DeletePostFix(string tableName) {
			int postfix = tableName.LastIndexOf("#");
			return postfix > -1 ? StringUtilities.Substring(tableName, 0, postfix) : tableName;
		}

		internal IResultSet SELECT(string mainTable, RtR<string[]> selFields) {
			// Outside internal queries, the upper-cased name is tested against vGen. When the test
			// passes, SELECT * runs on the name without its '#' suffix through the data access
			// vGen supplies, and the wrapping ViewResultSet is both returned and kept in
			// viewResultSet for the statement that follows.
			if (!preparedViewComputation) {
				YA vGen = ((Xv) conn).vY();
				string viewName = mainTable.ToUpper();
				if (vGen.Q(viewName)) {
					ChainedStringBuilder strQuery = new ChainedStringBuilder();
					strQuery.Append("SELECT * FROM ").Append("[").Append(DeletePostFix(viewName)).Append("]");
					
					SQLQuery query = new SQLQuery(SqlParser.Parse(strQuery.ToString()), 1);

					IResultSet viewRs = vGen.o(viewName).ExecuteQuery(CreateStatement(query), null, 0);
					viewResultSet = new ViewResultSet(vGen, viewRs);
					return viewResultSet;
				}
			}

			// This reading path opens the file with false, while every writing handler passes
			// true. The name mdbDefinedViews, in any letter case, yields the list of defined views
			// instead of a table, and Absolute(-1) is applied to each result before it is
			// returned.
			AccessFile db = database_.GetFile(false);
			IResultSet ret = StringUtilities.EqualsIgnoreCase(mainTable, TABLE_DEFINED_VIEWS) ? new DefinedViewsResultSet(db, selFields) : OpenTableOrView(db, mainTable, selFields);
			ret.Absolute(-1);
			return ret;
		}

		/// <summary>
		/// A VALUES list produces one row, built by update from GetValues and appended. With INSERT
		/// ... SELECT, the select is rebuilt as text and run by the SQL engine, and each source
		/// row, read column by column, becomes one new row. Either way the result carries the
		/// table's column metadata and the row arrays.
		/// </summary>
		private IResultSet INSERT(SqlInsertStatement stmt, string mainTable, RtR<string[]> selFields,
			QueryParameterCollection p) {
			AccessFile db = database_.GetFile(true);
			DatabaseTable table = db.GetTable(mainTable);
			RtR<object[]> internalResult = new RtR<object[]>();
			SqlQueryStatement select = stmt.GetSelect();
			
			if (select == null) {
				// oRow is null here, so update only fills the new array and touches no existing
				// row.
				update(null, internalResult, table, selFields, GetValues(stmt, p));
				table.AddRows(internalResult);
				return new MdbMetadataResultSet(InfoUtilities.ConvertToMetaInfos(database_.GetColumns(mainTable)), internalResult);
			} else {

				IResultSet rs = null;
				try {
                    string strQuery2 = SqlBuilder.CreateBuilder().Build(select);
                    
					SqlEngineDataAccess da = GetDataAccess();
					rs = da.ExecuteQuery(CreateStatement(new SQLQuery(SqlParser.Parse(strQuery2), 1)), p, 0);

					while (rs.Next()) {
						update(null, internalResult, table, selFields, ReadAllRs(rs));
					}
					
					// The rows returned by AddRows replace the collected ones, so the result holds what
					// the table gives back after the insert.
					internalResult = table.AddRows(internalResult);
					foreach (object[] values in internalResult) {
						// Each row returned by AddRows is reported; a caught error is reported once
						// with its message and the rows gathered so far are still returned.
						viewResultSet.NotifyResult(null, values);
					}
				} catch (Exception e) {
					if (viewResultSet != null) {
						viewResultSet.NotifyResult(e.Message, null);
					}
				} finally {
					// viewResultSet is cleared on every path, so a notice target set by one SELECT
					// serves at most the statement that follows it.
					viewResultSet = null;
					if (rs != null) {
						rs.Close();
					}
				}

				return new MdbMetadataResultSet(InfoUtilities.ConvertToMetaInfos(database_.GetColumns(mainTable)), internalResult);
			}
		}

		/// <summary>
		/// Target rows come from GetResultSet, filtered by the WHERE clause. The outer finally
		/// closes rs on every path, including returns from inside the try.
		/// </summary>
		private IResultSet UPDATE(SqlUpdateStatement stmt, string mainTable, RtR<string[]> selectOpts,
			QueryParameterCollection p) {
			AccessFile db = database_.GetFile(true);
			DatabaseTable table = db.GetTable(mainTable);

			IResultSet rs = GetResultSet(stmt, mainTable, p);

			RtR<object[]> internalResult = new RtR<object[]>();
			try {
				SqlQueryStatement select = stmt.GetSelect();
                              
				if (select == null) {
					while (rs.Next()) {
						// Column 0 is the hidden row column requested by GetResultSet, so it holds
						// the row object itself.
						TableRow oRow = (TableRow) rs.GetValue(0);
						// update writes the SET values into oRow by column name and also records
						// them in internalResult; UpdateRow then saves the changed row.
						update(oRow, internalResult, table, selectOpts, GetValues(stmt, p, oRow));
						table.UpdateRow(oRow);
					}

					return new MdbMetadataResultSet(InfoUtilities.ConvertToMetaInfos(database_.GetColumns(mainTable)),
						internalResult);
				} else {

					// With a source query, rows of the source named by its table alias are matched
					// to target rows on the target's key columns, and each matched row takes the
					// source's values.
					IResultSet setRs = null;
					try {
						string setFormName = select.GetTable().GetAlias();
						
						setRs = SELECT(setFormName, new RtR<string[]> { new[] { "*", null } });
						ColumnInfo[] dataColums = setRs.GetMetadata();

						// The flag is raised around GetColumns and restored afterwards, the same
						// pattern as in GetResultSet.
						bool lastPreparedViewComputation = preparedViewComputation;
						ColumnInfo[] keys;
						try {
							preparedViewComputation = true;
							keys = GetColumns(null, null, mainTable);
						} finally {
							preparedViewComputation = lastPreparedViewComputation;
						}
						// keysMap links source columns to the target's key columns, and dataMap
						// links every source column to the target column of the same name, case
						// ignored. A target column with no source match is left out of both maps.
						Rki<ColumnInfo, ColumnInfo> keysMap = new Rki<ColumnInfo, ColumnInfo>();
						Rki<ColumnInfo, ColumnInfo> dataMap = new Rki<ColumnInfo, ColumnInfo>();
						int numCols = 0;
						foreach (ColumnInfo key in keys) {
							string columnName = key.GetColumnName();
							bool isKey = key.GetIsKey();
							if (isKey) {
								numCols++;
							}
							foreach (ColumnInfo data in dataColums) {
								if (StringUtilities.EqualsIgnoreCase(columnName, data.GetColumnName())) {
									if (isKey) {
										keysMap.d(data, key);
									}
									dataMap.d(data, key);
									break;
								}
							}
						}
						// The target needs at least one key, and every key must appear in the
						// source. A target keyed on (A, B) with a source holding only A gives 1 <
						// 2 and throws.
						if (numCols == 0 || keysMap.F() < numCols) {
							throw new Exception("Key was not applied in batch update");
						}
						// Source rows are stored under their key values, which are read in the
						// source's column order. ArrayHashComparer compares key arrays by a hash
						// built from their elements.
						SortedMap<object[], Rki<string, object>> nonCheckedMap =
							new SortedMap<object[], Rki<string, object>>(new ArrayHashComparer());
						RtR<object> keyVals = new RtR<object>();
						while (setRs.Next()) {
							Rki<string, object> data = new Rki<string, object>();
							keyVals.Clear();
							foreach (ColumnInfo data2 in dataColums) {
								ColumnInfo key = dataMap.U(data2);
								// Each source value is read with the target column's data type;
								// StatementDateTime values are replaced by what wv returns before
								// being stored.
								Object value = setRs.GetValue(data2.GetOrdinal(), key.GetDataType());
								if (value is StatementDateTime) {
									value = ((StatementDateTime) value).wv();
								}
								if (keysMap.ContainsKey(data2)) {
									keyVals.Add(value);
								}
								data.d(key.GetColumnName(), value);
							}
							// keyVals is cleared and reused for every row, so the key stored is
							// the object[] taken from it at this point.
							nonCheckedMap.Put(keyVals.h(), data);
						}
						// Each target row's key is built from its own values in the key columns.
						// Rows whose key has no match in the source are left unchanged.
						while (rs.Next()) {
							TableRow oRow = (TableRow) rs.GetValue(0);
							keyVals.Clear();
							foreach (ColumnInfo data in keysMap.Values) {
								String columnName = data.GetColumnName();
								keyVals.Add(oRow[columnName]);
							}
							Rki<string, object> values =
								nonCheckedMap.ContainsKey(keyVals.h()) ? nonCheckedMap.Get(keyVals.h()) : null;
							if (values == null) {
								continue;
							}
							// Every mapped source column overwrites the row by target column name,
							// key columns included. The row is then saved and its new values
							// recorded.
							foreach (ColumnInfo data in dataColums) {
								String dataColumnName = dataMap.U(data).GetColumnName();
								((IDictionary<string, object>) oRow)[dataColumnName] = values.U(dataColumnName);
							}
							table.UpdateRow(oRow);
							object[] intValues = new object[values.F()];
							values.Values.CopyTo(intValues, 0);
							internalResult.Add(intValues);
							// Notifies after each row when the source was a view.
							viewResultSet?.NotifyResult(null, intValues);
						}
					} catch (Exception e) {
						// Errors in the batch are not rethrown. They are reported to viewResultSet
						// when one is set, and the rows updated before the error are still
						// returned.
						if (viewResultSet != null) {
							viewResultSet.NotifyResult(e.Message, null);
						}
					} finally {
						viewResultSet = null;
						if (setRs != null) {
							setRs.Close();
						}
					}

					return new MdbMetadataResultSet(InfoUtilities.ConvertToMetaInfos(database_.GetColumns(mainTable)),
						internalResult);
				}
			} finally {
				rs.Close();
			}
		}

		/// <summary>
		/// Works like UPDATE: without a source query, every row matched by the WHERE clause is
		/// deleted. With one, only target rows whose key values appear in the source are deleted,
		/// under the same key checks.
		/// </summary>
		private IResultSet DELETE(SqlDeleteStatement stmt, string mainTable, QueryParameterCollection p) {
			AccessFile db = database_.GetFile(true);
			DatabaseTable table = db.GetTable(mainTable);

			IResultSet rs = GetResultSet(stmt, mainTable, p);

			RtR<object[]> internalResult = new RtR<object[]>();
			try {
				SqlQueryStatement select = stmt.GetSelect();
                
				if (select == null) {
					while (rs.Next()) {
						TableRow oRow = (TableRow) rs.GetValue(0);
						table.DeleteRow(oRow);
						// Values are copied from oRow after DeleteRow, so the result lists the
						// contents of the deleted rows.
						object[] vals = new object[oRow.Count];
						oRow.Values.CopyTo(vals, 0);
						internalResult.Add(vals);
					}
					return new MdbMetadataResultSet(InfoUtilities.ConvertToMetaInfos(database_.GetColumns(mainTable)),
						internalResult);
				} else {

					IResultSet setRs = null;
					try {
						String setFormName = select.GetTable().GetAlias();
						setRs = SELECT(setFormName, new RtR<string[]> { new[] { "*", null } });
						ColumnInfo[] dataColums = setRs.GetMetadata();
						bool lastPreparedViewComputation = preparedViewComputation;
						ColumnInfo[] keys;
						try {
							preparedViewComputation = true;
							keys = GetColumns(null, null, mainTable);
						} finally {
							preparedViewComputation = lastPreparedViewComputation;
						}
						Rki<ColumnInfo, ColumnInfo> keysMap = new Rki<ColumnInfo, ColumnInfo>();
						Rki<ColumnInfo, ColumnInfo> dataMap = new Rki<ColumnInfo, ColumnInfo>();
						int numCols = 0;
						foreach (ColumnInfo key in keys) {
							string columnName = key.GetColumnName();
							bool isKey = key.GetIsKey();
							if (isKey) {
								numCols++;
							}
							foreach (ColumnInfo data in dataColums) {
								if (StringUtilities.EqualsIgnoreCase(columnName, data.GetColumnName())) {
									if (isKey) {
										keysMap.d(data, key);
									}
									dataMap.d(data, key);
									break;
								}
							}
						}
						if (numCols == 0 || keysMap.F() < numCols) {
							throw new Exception("Key was not applied in batch delete");
						}
						// Only key values matter here, so source rows are stored as keys with null
						// values and the map acts as a set.
						SortedMap<object[], TableRow> nonCheckedMap = new SortedMap<object[], TableRow>(new ArrayHashComparer());
						RtR<object> keyVals = new RtR<object>();
						while (setRs.Next()) {
							keyVals.Clear();
							foreach (ColumnInfo data in dataColums) {
								if (!keysMap.ContainsKey(data)) {
									continue;
								}
								ColumnInfo key = dataMap.U(data);
								Object value = setRs.GetValue(data.GetOrdinal(), key.GetDataType());
								keyVals.Add(value);
							}
							nonCheckedMap.Put(keyVals.h(), null);
						}
						while (rs.Next()) {
							TableRow oRow = (TableRow) rs.GetValue(0);
							keyVals.Clear();
							foreach (ColumnInfo data in keysMap.Values) {
								String columnName = data.GetColumnName();
								keyVals.Add(oRow[columnName]);
							}
							if (!nonCheckedMap.ContainsKey(keyVals.h())) {
								continue;
							}
							table.DeleteRow(oRow);
							object[] vals = new object[oRow.Count];
							oRow.Values.CopyTo(vals, 0);
							internalResult.Add(vals);
							viewResultSet?.NotifyResult(null, vals);
						}
					} catch (Exception e) {
						if (viewResultSet != null) {
							viewResultSet.NotifyResult(e.Message, null);
						}
					} finally {
						viewResultSet = null;
						if (setRs != null) {
							setRs.Close();
						}
					}

					return new MdbMetadataResultSet(InfoUtilities.ConvertToMetaInfos(database_.GetColumns(mainTable)),
						internalResult);
				}
			} finally {
				if (rs != null) {
					rs.Close();
				}
			}
		}

		/// <summary>
		/// Each column definition becomes a ColumnBuilder: ConvertType maps the type name, a zero
		/// size is replaced by a default from the type, and the AutoIncrement text decides
		/// auto-numbering. The result is a single row ("CREATED TABLE", name) described by
		/// MakeActionList's two columns.
		/// </summary>
		private IResultSet CREATE_TABLE(SqlCreateTableStatement stmt, string mainTable, RtR<string[]> selFields,
			QueryParameterCollection p) {
			AccessFile db = database_.GetFile(true);
			RtR<object[]> internalResult = new RtR<object[]>();
			RtR<ColumnBuilder> columns = new RtR<ColumnBuilder>();

			SqlCollection<SqlColumnDefinition> coldefs = stmt.GetColumnDefinitions();
			foreach (SqlColumnDefinition coldef in coldefs) {
				AccessDataType dt = ConvertType(coldef.DataType);
				int size = tZ.sx(coldef.ColumnSize, 0);

				ColumnBuilder column = new ColumnBuilder(coldef.ColumnName, dt);
				// A size of 0 means none was given; the type supplies a default, and IsVariableLength decides
				// which of its two size values is used.
				if (size == 0) {
					if (!dt.IsVariableLength()) {
						size = dt.GetDefaultSize();
					} else {
						size = dt.GetMaxSize();
					}
				}
				// Numeric columns ignore the computed size. Their precision is the type's maximum
				// less the builder's scale, so with scale 2 it is two below the maximum.
				if (dt.Equals(AccessDataType.Numeric)) {
					int decdigits = column.GetScale();
					column.SetPrecision(dt.GetMaxPrecision() - decdigits);
				} else {
					column.SetLength(size);
				}
				// The AutoIncrement text is tested against AUTOINCREMENT with the same helper
				// ConvertType uses.
				column.SetAutoNumber(tZ.sU(coldef.AutoIncrement, "AUTOINCREMENT"));
				columns.Add(column);
			}
			DatabaseTable table = new TableBuilder(mainTable).AddColumns(columns).Create(db);
			internalResult.Add(new object[] {"CREATED TABLE", mainTable});
			return new MdbMetadataResultSet(MakeActionList(), internalResult);
		}

		/// <summary>
		/// Describes the two text columns, Action and Tip, of the one-row results from CREATE TABLE
		/// and DROP; each row array holds a message and the table name.
		/// </summary>
		private MetaInfo[] MakeActionList() {
			MetaInfo[] mi = new MetaInfo[] {
				new MetaInfo(-1, "", "", "", "", "Action", "Action", 16, 0, 2000, 0, 0, false, false,
					false, true, true, false, false, null, null, null),
				new MetaInfo(-1, "", "", "", "", "Tip", "Tip", 16, 0, 2000, 0, 0, false, false, false,
					true, true, false, false, null, null, null)
			};
			return mi;
		}

		/// <summary>
		/// Tests the type name against each supported name in a fixed order, and the first passing
		/// test wins. A name that passes none throws with the name in the message.
		/// </summary>
		private AccessDataType ConvertType(String value) {
			if (tZ.sU(value, "TEXT")) {
				return AccessDataType.Text;
			} else if (tZ.sU(value, "MEMO")) {
				return AccessDataType.Memo;
			} else if (tZ.sU(value, "LONG")) {
				return AccessDataType.Long;
			} else if (tZ.sU(value, "GUID")) {
				return AccessDataType.Guid;
			} else if (tZ.sU(value, "BOOL")) {
				return AccessDataType.Boolean;
			} else if (tZ.sU(value, "DOUBLE")) {
				return AccessDataType.Double;
			} else if (tZ.sU(value, "FLOAT")) {
				return AccessDataType.Float;
			} else if (tZ.sU(value, "NUMERIC")) {
				return AccessDataType.Numeric;
			} else if (tZ.sU(value, "INT")) {
				return AccessDataType.Int;
			} else if (tZ.sU(value, "MONEY")) {
				return AccessDataType.Money;
			} else if (tZ.sU(value, "BYTE")) {
				return AccessDataType.Byte;
			} else if (tZ.sU(value, "BINARY")) {
				return AccessDataType.Binary;
			} else {
				throw new Exception("Unknown data type: " + value);
			}
		}

		/// <summary>
		/// Drops a table by deleting its entry from the MSysObjects system table, found by Name
		/// equal to the table name and Type 1. If no entry matches, it throws before anything is
		/// deleted.
		/// </summary>
		private IResultSet DROP(SqlDropStatement stmt, string mainTable, RtR<string[]> selFields,
			QueryParameterCollection p) {
			AccessFile db = database_.GetFile(true);
			RtR<object[]> internalResult = new RtR<object[]>();

			DatabaseTable t = db.GetSystemTable("MSysObjects");
			TableCursor cursor = t.NewCursor();
			System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();
			values["Name"] = mainTable;
			values["Type"] = ((short) 1);
			if (!cursor.FindRow(values)) {
				throw new Exception("Table not found: " + mainTable);
			}
			t.DeleteRow(cursor.GetCurrentRow());
			internalResult.Add(new object[] {"DROPPED TABLE", mainTable});
			return new MdbMetadataResultSet(MakeActionList(), internalResult);
		}

		/// <summary>
		/// A real table is read directly. Otherwise the name is looked up among saved views, case
		/// ignored, and the view's SQL is taken from its remark and run through the connection's
		/// first data access. A name matching neither throws.
		/// </summary>
		private IResultSet OpenTableOrView(AccessFile db, string internalName, RtR<string[]> selFields) {
			DatabaseTable table = db.GetTable(internalName);

			if (table != null) {
				return new TableResultSet(table, selFields, database_.GetRowCompareMode());
			}

			RtR<TableInfo> tables = database_.GetViews();
			foreach (TableInfo ti in tables) {
				if (!StringUtilities.EqualsIgnoreCase(internalName, ti.GetTableName())) {
					continue;
				}
				string viewDefinition = ti.GetRemark();
				if (tZ.JS(viewDefinition)) {
					throw new Exception("Query sentence could not be retrieved.");
				}
				viewDefinition = tZ.QB(viewDefinition);
				// One trailing ';' is removed before parsing, so "SELECT * FROM T;" is parsed as
				// "SELECT * FROM T".
				if (viewDefinition.Length > 0 && viewDefinition[viewDefinition.Length - 1] == ';') {
					viewDefinition = StringUtilities.Substring(viewDefinition, 0, viewDefinition.Length - 1);
				}

				SqlParser parser = SqlParser.Parse(viewDefinition, new AccessDialect());
				if (parser.failedParseException != null) { // throws exception
					throw parser.failedParseException;
				}
				// distinctRow stays false unless the view is a SELECT whose option evaluates to a
				// value tested against DISTINCTROW. The flag is passed on to SavedQueryResultSet.
				bool distinctRow = false;
				if (parser.GetStatementType() == StatementType.SELECT) {
					SqlExpression opt = parser.GetSelect().GetOption();
					if (opt != null) {
						SqlValue val = opt.Evaluate();
						distinctRow = val != null && tZ.sU("DISTINCTROW", val.GetValueAsString(""));
					}
				}

				SqlParser.Normalize(parser, conn, GetDbOption());
				IDataAccess da = ((Xv) conn).BD();
				IResultSet da1 = da.ExecuteQuery(CreateStatement(new SQLQuery(parser, 1)), null, 0);
				return new SavedQueryResultSet(internalName, da1, distinctRow);
			}
			throw new Exception("Table or view with name '" + internalName + "' does not exist.");
		}

		private NormalizationOption GetDbOption() {
			// The NormalizationOptions setting is cast to string[]; any other stored type makes
			// the cast throw.
			string[] opt = (string[]) conn.GetDbOption(DbOptions.NormalizationOptions);
			return NormalizationOption.BuildNormalizationOption(opt);
		}

		/// <summary>
		/// Builds one full-width row array, sized to the table's column count, and places each
		/// value at its column's index. c advances only for fields that are not skipped, and it
		/// picks the value for each field. Example: table columns (Id, Name, Age) with fields Name,
		/// Age and values ("Ann", 30) give [null, "Ann", 30].
		/// </summary>
		private void update(TableRow oRow, RtR<object[]> allrows, DatabaseTable table, RtR<string[]> selFields,
			RtR<object> values) {
			RtR<DatabaseColumn> internalFormat = table.GetColumns();
			object[] newRow = new object[internalFormat.Tf()];

			int c = 0;

			foreach (String[] sel in selFields) {
				String fname = sel[0];
				DatabaseColumn f = table.GetColumn(fname);
				if ((TableResultSet.GetTypeCode(f.GetDataType()) == 13) &&
				    (f.GetDataType().Equals(AccessDataType.ComplexType))
				) {
					continue;
				}
				fname = f.GetName();
				int idx = f.GetColumnIndex();
				object val = values.IO(c);
				if (val != null && val is StatementDateTime) {
					val = ((StatementDateTime) val).wv();
				}
				// When an existing row is given, each value is also written into it by column
				// name, so UpdateRow can save the change.
				if (oRow != null) {
					((IDictionary<string, object>) oRow)[fname] = val;
				}
				newRow[idx] = val;
				c++;
			}
			allrows.Add(newRow);
		}

		/// <exception cref="System.Exception"></exception>
		public void TestConnection() {
			// Lists tables to show that the file can be opened. If no database was open before the
			// call, the one GetTables opened is closed again, so a prior connection state is kept.
			bool wasNull = database_ == null;
			string[] types = {"TABLE"};
            
			GetTables(null, null, null, types);
			if (wasNull) {
				Disconnect();
			}
		}

		/// <exception cref="System.Exception"></exception>
		public void Connect() {
			// A second call keeps the database that is already open.
			if (database_ != null) {
				return;
			}
			database_ = new AccessDatabase(conn, this);
		    
		}

		/// <exception cref="System.Exception"></exception>
		public void Disconnect() {
			// With no open database, this only clears the field.
			if (database_ != null) {
				database_.CloseFile();
			}
			database_ = null;
		}

		public IDataAccess GetNext() {
			// No further data access follows this one in a chain.
			return null;
		}

		public void CancelQuery(IDataStatement statement) {
		}

		/// <summary>
		/// Connection this provider serves; it also supplies the data access chain, vGen and the
		/// normalization options.
		/// </summary>
		private IDataConnection conn;
        
		private AccessDatabase database_;

		/// <summary>
		/// True while an internal query runs; SELECT then skips its view path. Each setter saves
		/// and restores the previous value.
		/// </summary>
		private bool preparedViewComputation;
        
		/// <summary>
		/// Set by SELECT when it serves a view, read by INSERT, UPDATE and DELETE to report
		/// results, and reset to null in their finally blocks.
		/// </summary>
		private ViewResultSet viewResultSet = null;

		public AccessFileDataAccess(IDataConnection conn) {
			this.conn = conn;
		}

		/// <summary>
		/// Resolves one value expression. A null expression gives null. A parameter reference, as
		/// tested by ExpressionChecks, takes the matching parameter's original value. Any other
		/// expression is evaluated directly, and a SQL NULL becomes null.
		/// </summary>
		private object Value(SqlExpression parent, QueryParameterCollection p, TableRow row = null) {
			object value;
			if (parent == null) {
				value = null;
			} else if (ExpressionChecks.o(parent)) {
				SqlValueExpression valueStmt = (SqlValueExpression) parent;
				string name = valueStmt.GetParameterName();
				QueryParameter par = GetParameter(name, p);
				value = par.GetOriginalValue();
			} else if (row != null && !parent.IsEvaluatable()) {
				// A value that names the row's columns (SET x = x + 1) is worked out on that row.
				value = GetDataAccess().Evaluate(parent, row, p);
			} else {
				SqlValue sqlval = parent.Evaluate();
				value = sqlval == null || sqlval.GetValueType() == SqlValueType.NULL ? null : sqlval.GetOriginalValue();
			}
			return value;
		}

		private QueryParameter GetParameter(string p, QueryParameterCollection q) {
			if (q == null || q.Count == 0) {
				throw new Exception("Parameters not assigned");
			}
			if (p[0] == '@' || (p[0] == '?' && p.Length > 1)) {
				p = StringUtilities.SubstringFrom(p, 1);
			}
			foreach (QueryParameter par in q) {
				string n = par.GetName();
				if (n[0] == '@' || (n[0] == '?' && n.Length > 1)) {
					n = StringUtilities.SubstringFrom(n, 1);
				}
				if (StringUtilities.EqualsIgnoreCase(p, n)) {
					return par;
				}
			}
			throw new Exception("Parameter '" + p + "' not found");
		}

		/// <summary>
		/// In-memory result over the row arrays a handler collected. The cursor starts at -1,
		/// before the first row.
		/// </summary>
		private sealed class MdbMetadataResultSet : IResultSet {
			public MdbMetadataResultSet(MetaInfo[] metaInfo, RtR<object[]> internalResult) {
				this.rows = internalResult;
				this.metaInfo = metaInfo;
			}

			private bool IsValidRow(int localIndex) {
				return localIndex < rows.Tf() && localIndex >= 0;
			}

			/// <summary>
			/// Column bounds come from the first row's length, not from the metadata, and with no
			/// rows every column is out of range.
			/// </summary>
			private bool IsValidColumn(int localColumnIndex) {
				return rows.Tf() > 0 && localColumnIndex >= 0 && localColumnIndex < rows.IO(0).Length;
			}

			public void AddNextPageWatcher(INextPageWatcher watcher) {
			}

			public bool Previous() {
				// index never goes below -1, so calling Previous at the start stays before the
				// first row and returns false.
				index--;
				if (index < 0) {
					index = -1;
				}
				return IsValidRow(index);
			}

			public bool Next() {
				// With 2 rows, successive calls move the cursor to 0, 1, then 2, where it stays,
				// returning true, true, false.
				index++;
				if (index >= rows.Tf()) {
					index = rows.Tf();
				}
				return IsValidRow(index);
			}

			public bool Absolute(int pos) {
				// Any position of 0 or less moves to the first row; a positive position leaves the
				// cursor where it is.
				if (pos <= 0) {
					index = 0;
				}
				return IsValidRow(index);
			}

			public void Close() {
			}

			public ColumnInfo[] GetMetadata() {
				return metaInfo;
			}

			public object GetValue(int columnIndex) {
				// An out-of-range row or column gives null rather than throwing.
				return IsValidRow(index) && IsValidColumn(columnIndex) ? rows.IO(index)[columnIndex] : null;
			}

			public object GetValue(int columnIndex, int dataType) {
				return GetValue(columnIndex);
			}

			public int GetColumnCount() {
				return metaInfo.Length;
			}

			public int GetRowsAffected() {
				// The rows affected count is the number of collected rows.
				return rows.Tf();
			}

			private RtR<object[]> rows;

			private MetaInfo[] metaInfo;

			private int index = -1;
		}
		
		/// <summary>
		/// Orders arrays by a hash folded over their elements, where null counts as 0. Equal arrays
		/// give equal hashes and so compare as 0. Both arrays are walked for the first array's
		/// length. Example: one element with hash 2 gives 1 + 31 * 1 + 2 = 34.
		/// </summary>
		private sealed class ArrayHashComparer : System.Collections.Generic.IComparer<object[]>
		{
			public int Compare(object[] array1, object[] array2)
			{
				int code = 1;
				int code2 = 1;
				for (int i = 0; i < array1.Length; i++)
				{
					object v = array1[i];
					object v2 = array2[i];
					code += 31 * code + ((v == null) ? 0 : v.GetHashCode());
					code2 += 31 * code2 + ((v2 == null) ? 0 : v2.GetHashCode());
				}
				// The difference is taken second minus first, which reverses the natural order of
				// the hashes.
				return code2 - code;
			}
		}

		/// <summary>
		/// Forwards every cursor call to the result from the view's data access. NotifyResult adds
		/// a result record stored on connImpl under LastResultInfo. The constructor calls w on
		/// connImpl once.
		/// </summary>
		private sealed class ViewResultSet : IResultSet {
			public ViewResultSet(YA connImpl, IResultSet realRs) {
				this.connImpl = connImpl;
				this.realRs = realRs;
				this.connImpl.w();
			}

			public void AddNextPageWatcher(EvdeFen.Sql.INextPageWatcher watcher) {
			}

			public bool Previous() {
				return realRs.Previous();
			}

			public bool Next() {
				return realRs.Next();
			}

			public bool Absolute(int pos) {
				return realRs.Absolute(pos);
			}

			public void Close() {
				realRs.Close();
			}

			public EvdeFen.Sql.ColumnInfo[] GetMetadata() {
				return realRs.GetMetadata();
			}

			public object GetValue(int columnIndex) {
				return realRs.GetValue(columnIndex);
			}

			public object GetValue(int columnIndex, int dataType) {
				return realRs.GetValue(columnIndex, dataType);
			}

			public int GetColumnCount() {
				return realRs.GetColumnCount();
			}

			public int GetRowsAffected() {
				return realRs.GetRowsAffected();
			}

			public void NotifyResult(string strError, object[] affectedKeys) {
				StatementResultInfo info = ResultInfoFactory.F();
				// noError decides between Success True on its own and ErrorMessage with Success
				// False.
				bool noError = tZ.JS(strError);
				if (noError) {
					info.Tj("Success", "True");
				} else {
				    info.Tj("ErrorMessage", strError);
					info.Tj("Success", "False");
				    
				}
				if (noError && affectedKeys != null) {
					ColumnInfo[] ret = GetMetadata();
					// Per-column properties are written only when the row holds fewer values than
					// the view has columns and is not empty; a column whose ordinal is past the
					// row's end is written with no value.
					if ((affectedKeys.Length > 0) && (affectedKeys.Length < ret.Length)) {
						foreach (ColumnInfo column in ret) {
							object v = column.GetOrdinal() < affectedKeys.Length ? affectedKeys[column.GetOrdinal()] : null;
							String propName = tZ.JR(column.GetColumnName());
							String value = null;
							if (v != null) {
								value = v.ToString();
							}
							info.Tj(propName, value);
						}
					}
				}
				connImpl.R("LastResultInfo", info);
			}

			private YA connImpl;

			private IResultSet realRs;
		}
		
		/// <summary>
		/// Name of the hidden column that GetResultSet selects to get each row object.
		/// </summary>
		private const String RECNO_COLUMN = "_!row!_";

		/// <summary>
		/// Table name that SELECT answers, in any letter case, with the list of defined views.
		/// </summary>
		private const String TABLE_DEFINED_VIEWS = "mdbDefinedViews";

    }
}
