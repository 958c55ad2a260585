using System;
using System.Collections.Generic;
using System.Globalization;
using DevOpsConnector;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// The REST data access of the part: it runs the part's operations (ProviderConfiguration.U) in an operation
	/// context that holds the connection, and turns the rows they push into metadata records.
	/// The table and view lists are kept per connection once read.
	/// </summary>
	internal class RestDataAccess : IDataAccess {
		private const string Prefix = "MELMETRO.MSPROJECTADOOPS.";
		private static readonly Dictionary<IDataConnection, ConnectionSessionValues> caches = new Dictionary<IDataConnection, ConnectionSessionValues>();

		private readonly ProjectDataConnectionBase connection;
		private readonly DataAccessOptions options;
		private readonly ForeignKeyDataAccessBase relations;
		private TableInfo[] tables;
		private TableInfo[] views;
		private OperationItem[] columns;

		private RestDataAccess(ProjectDataConnectionBase connection, DataAccessOptions options, ForeignKeyDataAccessBase relations) {
			this.connection = connection;
			this.options = options;
			this.relations = relations;
		}

		/// <summary>The data access of the connection, with the foreign-key relations the part names.</summary>
		public static IDataAccess a(IDataConnection connection, DataAccessOptions options, ForeignKeyDataAccess relations) {
			return new RestDataAccess((ProjectDataConnectionBase)connection, options, relations);
		}

		/// <summary>The values the connection of the context keeps between calls.</summary>
		public static ConnectionSessionValues E(OperationContext context) {
			IDataConnection connection = ContextAccessors.GetConnection(context);
			lock (caches) {
				ConnectionSessionValues cache;
				if (!caches.TryGetValue(connection, out cache)) {
					cache = new ConnectionSessionValues();
					caches[connection] = cache;
				}
				return cache;
			}
		}

		public static object U(ConnectionSessionValues cache, string name) {
			object value;
			return cache.values.TryGetValue(name, out value) ? value : null;
		}

		public static void X(ConnectionSessionValues cache, string name, object value) {
			cache.values[name] = value;
		}

		private bool IsODataV1() {
			return Bc.DY(connection.GetConnectionProperty("schema"), "odataV1");
		}

		/// <summary>Runs the operation of that name with the input values; the rows it pushes.</summary>
		internal OperationItem[] Run(string operationName, OperationItem input) {
			Type type = ProviderConfiguration.U.n(Prefix + operationName.ToUpperInvariant());
			if (type == null) {
				throw new Uz("500", "Operation not supported: " + operationName);
			}
			OperationContext context = new OperationContext();
			context.Ph("connection", connection);
			return context.PI(Activator.CreateInstance(type, true), input ?? new OperationItem());
		}

		public void TestConnection() {
			Run("PROJECTTESTCONNECTION", null);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			bool wantTables = types == null || Array.Exists(types, t => Bc.DY(t, "TABLE"));
			bool wantViews = types == null || Array.Exists(types, t => Bc.DY(t, "VIEW"));
			List<TableInfo> result = new List<TableInfo>();
			if (wantTables && !IsODataV1()) {
				if (tables == null) {
					tables = List("PROJECTLISTTABLES", "TABLE");
				}
				result.AddRange(tables);
			}
			if (wantViews) {
				if (views == null) {
					views = List(IsODataV1() ? "ODATAV1LISTVIEWS" : "PROJECTLISTVIEWS", "VIEW");
				}
				result.AddRange(views);
			}
			if (table != null) {
				result = result.FindAll(t => Bc.DY(t.GetTableName(), table));
			}
			return result.ToArray();
		}

		private TableInfo[] List(string operationName, string tableType) {
			OperationItem input = new OperationItem();
			input.RF("tabletype", tableType);
			List<TableInfo> list = new List<TableInfo>();
			foreach (OperationItem row in Run(operationName, input)) {
				List<string> extras = new List<string>();
				foreach (string name in row.ListAttrs()) {
					if (!Bc.DY(name, "TableName") && !Bc.DY(name, "TableType") && !Bc.DY(name, "Description")) {
						extras.Add(name);
						extras.Add(row.Fj(name));
					}
				}
				list.Add(new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), row.Fj("TableName"), Bc.Coalesce(row.Fj("TableType"), tableType), null, row.Fj("Description"), false, extras));
			}
			return list.ToArray();
		}

		/// <summary>The columns of the table, from the service metadata (listed once per connection).</summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			if (columns == null) {
				columns = Run(IsODataV1() ? "ODATAV1LISTCOLUMNS" : "PROJECTLISTCOLUMNS", null);
			}
			List<ColumnInfo> result = new List<ColumnInfo>();
			foreach (OperationItem row in columns) {
				if (table != null && !Bc.DY(row.Fj("TableName"), table)) {
					continue;
				}
				List<string> extras = new List<string>();
				foreach (string name in row.ListAttrs("other:*")) {
					extras.Add(name);
					extras.Add(row.Fj(name));
				}
				int size;
				int.TryParse(row.Fj("ColumnSize"), out size);
				result.Add(new ColumnInfo(result.Count, connection.GetCatalogName(), connection.GetSchemaName(), row.Fj("TableName"), row.Fj("ColumnName"), (int)EdmType(row.Fj("DataType")), -1, size, 0, 0, false, false, false, Bc.GetBoolean(row.Fj("IsNullable"), true), Bc.GetBoolean(row.Fj("IsReadOnly"), false), Bc.GetBoolean(row.Fj("IsKey"), false), Bc.GetBoolean(row.Fj("IsAutoIncrement"), false), row.Fj("Description"), null, extras));
			}
			return result.ToArray();
		}

		/// <summary>The DbType of an EDM type name.</summary>
		internal static System.Data.DbType EdmType(string edmType) {
			switch (edmType) {
				case "Edm.Guid": return System.Data.DbType.Guid;
				case "Edm.Boolean": return System.Data.DbType.Boolean;
				case "Edm.Byte": return System.Data.DbType.Byte;
				case "Edm.Int16": return System.Data.DbType.Int16;
				case "Edm.Int32": return System.Data.DbType.Int32;
				case "Edm.Int64": return System.Data.DbType.Int64;
				case "Edm.Double": return System.Data.DbType.Double;
				case "Edm.Single": return System.Data.DbType.Single;
				case "Edm.Decimal": return System.Data.DbType.Decimal;
				case "Edm.DateTime": case "Edm.DateTimeOffset": return System.Data.DbType.DateTime;
				case "Edm.Binary": return System.Data.DbType.Binary;
			}
			return System.Data.DbType.String;
		}

		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
			return relations == null ? new ForeignKeyInfo[0] : relations.GetForeignKeys(catalog, schema, table, keyType);
		}

		public IDataAccess GetNext() {
			return null;
		}

		public int GetIsolationLevel() {
			return 0;
		}

		public bool GetAutoCommit() {
			return true;
		}

		public CatalogInfo[] GetCatalogs() {
			return new CatalogInfo[] { new CatalogInfo(connection.GetCatalogName(), null) };
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return new SchemaInfo[] { new SchemaInfo(connection.GetCatalogName(), connection.GetSchemaName(), null) };
		}

		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			return new PrimaryKeyInfo[0];
		}

		public IndexInfo[] GetIndexes(string catalog, string schema, string table) {
			return new IndexInfo[0];
		}

		/// <summary>The stored procedures: the scripts (.rsb) of the schema that are not hidden.</summary>
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			ScriptResources scripts = ScriptResources.GetForProvider(IsODataV1() ? "ODATAV1" : "ODATAV2");
			List<SpInfo> procedures = new List<SpInfo>();
			foreach (string name in scripts.GetScriptNames()) {
				if (!name.EndsWith(".RSB", StringComparison.OrdinalIgnoreCase)) {
					continue;
				}
				EvdeFen.Script.ScriptDocument script = EvdeFen.Script.ScriptDocument.Parse(name, scripts.GetScript(name));
				if (script.Info == null || Bc.GetBoolean(script.Info.Settings == null ? null : script.Info.Settings.Get("other:ishidden"), false)) {
					continue;
				}
				if (procedure != null && !Bc.DY(script.Info.Title, procedure)) {
					continue;
				}
				procedures.Add(new SpInfo(connection.GetCatalogName(), connection.GetSchemaName(), script.Info.Title, "PROCEDURE", script.Info.Description, null));
			}
			return procedures.ToArray();
		}

		/// <summary>
		/// The inputs of the stored procedures (of the one named, else of all): each script is run
		/// for its info block only ("@info"), and its input rows become the parameters.
		/// </summary>
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			List<SpParameterInfo> parameters = new List<SpParameterInfo>();
			foreach (SpInfo sp in GetProcedures(catalog, schema, procedure)) {
				OperationItem input = new OperationItem();
				input.RF("@info", "");
				foreach (OperationItem field in RunScript(sp.GetProcedureName(), input)) {
					if (!Bc.DY(field.Fj("info:type"), "input")) {
						continue;
					}
					bool required = Bc.GetBoolean(field.Fj("info:required"), false);
					string type = field.Fj("info:datatype");
					parameters.Add(new SpParameterInfo(parameters.Count, null, connection.GetCatalogName(), connection.GetSchemaName(), sp.GetProcedureName(), field.Fj("info:name"), 0, (int)EdmType(EdmTypeNames.X(type)), 0, 0, 0, !required, required, type, field.Fj("info:description"), null));
				}
			}
			return parameters.ToArray();
		}

		public IDataStatement CreateStatement(SQLQuery query) {
			return new Statement(connection, query);
		}

		public PreparedResult PrepareQuery(IDataStatement statement) {
			return null;
		}

		/// <summary>
		/// Runs a statement: a SELECT through the search operation (the rows become the result set,
		/// with the selected columns, or every column for *), an INSERT, UPDATE or DELETE through its
		/// write operation (check-out, write, publish and check-in on tables under that policy),
		/// an EXEC through the script of the
		/// stored procedure (CheckOut, CheckIn, Publish and the OAuth calls run EXECUTEOPERATION).
		/// </summary>
		public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			if (commandParameters != null) {
				parser.BindParameters(commandParameters);
			}
			OperationContext context = new OperationContext();
			context.Ph("connection", connection);
			if (parser.GetStatementType() == StatementType.SELECT) {
				OperationItem[] rows = Sliced(parser) ?? Search(parser);
				// The trial row cap (axn, set on the DataSync_ OEM path) bounds every SELECT.
				if (connection.axn > 0 && rows.Length > connection.axn) Array.Resize(ref rows, connection.axn);
				return new Rows(Columns(parser.GetSelect()), rows, -1);
			}
			if (parser.GetExec() != null) {
				SqlExecStatement exec = parser.GetExec();
				OperationItem input = new OperationItem();
				input.RF("operationname", exec.GetProcedureName());
				foreach (SqlColumn argument in exec.GetColumns()) {
					input.RF(argument.GetColumnName(), argument.GetValueExpr() == null ? null : argument.GetValueExpr().Evaluate().GetValueAsString(null));
				}
				OperationItem[] rows = RunScript(exec.GetProcedureName(), input);
				List<ColumnInfo> columns = new List<ColumnInfo>();
				if (rows.Length > 0) {
					foreach (string name in rows[0].ListAttrs()) {
						columns.Add(new ColumnInfo(name, (int)System.Data.DbType.String, 2000));
					}
				}
				return new Rows(columns.ToArray(), rows, -1);
			}
			SqlInsertStatement insert = parser.GetInsert() as SqlInsertStatement;
			if (insert != null && insert.GetTableName() != null && insert.GetTableName().EndsWith("#TEMP", StringComparison.OrdinalIgnoreCase)) {
				// A temporary table keeps its rows in the connection, for a later INSERT ... SELECT from it.
				List<string> names = new List<string>();
				foreach (SqlColumn column in insert.GetColumns()) {
					names.Add(column.GetColumnName());
				}
				int added = 0;
				foreach (SqlExpression[] values in insert.GetValues()) {
					string[] row = new string[values.Length];
					for (int i = 0; i < values.Length; i++) {
						row[i] = values[i].Evaluate().GetValueAsString(null);
					}
					connection.ld().Add(insert.GetTableName(), names.ToArray(), row);
					added++;
				}
				return new Rows(new ColumnInfo[0], new OperationItem[0], added);
			}
			string writeOperation = parser.GetStatementType() == StatementType.UPDATE ? "EXECUTEUPDATE" : parser.GetStatementType() == StatementType.DELETE ? "EXECUTEDELETE" : parser.GetInsert() != null ? "EXECUTEINSERT" : null;
			if (writeOperation != null) {
				context.Ph("query", parser);
				Type write = ProviderConfiguration.U.n(Prefix + writeOperation);
				OperationItem[] rows = context.PI(Activator.CreateInstance(write, true), new OperationItem());
				object affected = context.Fu("rowsaffected");
				// The rows the write gives back (an INSERT's created entity, with the Id the site assigned) are read by the table's columns.
				return new Rows(GetColumns(null, null, parser.GetStatement().GetTableName()), rows, affected is int ? (int)affected : rows.Length);
			}
			throw new Uz("500", "The statement is not supported: " + parser.GetStatementType() + ".");
		}

		/// <summary>
		/// Runs the SELECT: criteria the service cannot take (the QueryEvaluation option, QueryEvaluationRules:
		/// IS NULL, a range on a guid...) are tested here on each row, their columns read as well;
		/// the service still filters by the parts it can take.
		/// </summary>
		private OperationItem[] Search(SqlParser parser) {
			SqlQueryStatement select = parser.GetSelect();
			Type evaluationClass = connection.GetDbOption(DbOptions.QueryEvaluation) as Type;
			if (evaluationClass == null || select == null || select.GetCriteria() == null) {
				return Run(parser);
			}
			OperationContext context = new OperationContext();
			context.Ph("connection", connection);
			QueryEvaluationBase evaluation = (QueryEvaluationBase)Activator.CreateInstance(evaluationClass, true);
			evaluation.x = OperationHelpers.W(context, select.GetTableName());
			ProjectQueryBuilder builder = new ProjectQueryBuilder();
			builder.n(evaluation.x);
			builder.L(select);
			evaluation.dcw = builder;
			if (evaluation.ServerEvaluates(select)) {
				return Run(parser);
			}
			SqlConditionNode criteria = select.GetCriteria();
			List<string> counts = CountColumns(select);
			bool countOnly = counts.Count > 0 && counts.Count == select.GetColumns().Size();
			List<SqlColumn> added = new List<SqlColumn>();
			if (!select.IsAsteriskQuery()) {
				List<string> names = new List<string>();
				CriteriaColumns(criteria, names);
				foreach (string name in names) {
					bool selected = false;
					foreach (SqlColumn column in select.GetColumns()) {
						selected |= Bc.DY(column.GetColumnName(), name);
					}
					if (!selected && evaluation.x.f(name)) {
						SqlColumn column = new SqlGeneralColumn(name);
						added.Add(column);
						select.GetColumns().Add(column);
					}
				}
			}
			// LIMIT and OFFSET count the rows that meet the criteria, so they are applied here too.
			int limit = select.GetLimit(), offset = Math.Max(select.GetOffset(), 0);
			SqlExpression limitExpr = select.GetLimitExpr(), offsetExpr = select.GetOffsetExpr();
			select.SetLimitExpr(null);
			select.SetOffsetExpr(null);
			OperationItem[] rows;
			try {
				rows = Run(parser);
			} finally {
				foreach (SqlColumn column in added) {
					select.GetColumns().Remove(column);
				}
				select.SetLimitExpr(limitExpr);
				select.SetOffsetExpr(offsetExpr);
			}
			List<OperationItem> kept = new List<OperationItem>();
			int matched = 0;
			foreach (OperationItem row in rows) {
				if (!Test(criteria, row)) {
					continue;
				}
				matched++;
				if (offset-- <= 0 && (limit < 0 || kept.Count < limit)) {
					kept.Add(row);
				}
			}
			// A COUNT counts the rows that meet the criteria here: one row for counts alone.
			if (counts.Count > 0 && (!countOnly || added.Count > 0)) {
				if (countOnly) {
					kept = new List<OperationItem> { new OperationItem() };
				}
				foreach (OperationItem row in kept) {
					foreach (string name in counts) {
						row.RF(name, matched.ToString(System.Globalization.CultureInfo.InvariantCulture));
					}
				}
			}
			return kept.ToArray();
		}

		/// <summary>The values of a "column IN (...)" that the criteria hold (joined by AND), or null.</summary>
		private static List<string> InValues(SqlConditionNode criteria, string columnName) {
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null) {
				return condition.GetLogicOp() != SqlLogicalOperator.And ? null : InValues(condition.GetLeft(), columnName) ?? InValues(condition.GetRight(), columnName);
			}
			SqlCriteria single = criteria as SqlCriteria;
			if (single == null || single.GetOperator() != ComparisonType.IN || !(single.GetLeft() is SqlColumn) || !(single.GetRight() is SqlExpressionList) || !Bc.DY(((SqlColumn)single.GetLeft()).GetColumnName(), columnName)) {
				return null;
			}
			List<string> values = new List<string>();
			foreach (SqlExpression item in ((SqlExpressionList)single.GetRight()).GetExprList()) {
				values.Add(item.Evaluate().GetValueAsString(null));
			}
			return values;
		}

		/// <summary>The COUNT columns of an ungrouped SELECT.</summary>
		private static List<string> CountColumns(SqlQueryStatement select) {
			List<string> counts = new List<string>();
			foreach (SqlColumn column in select.GetColumns()) {
				if (column is SqlFormulaColumn && Bc.DY(column.GetColumnName(), "count") && select.GetGroupBy().Size() == 0) {
					counts.Add(column.GetColumnName());
				}
			}
			return counts;
		}

		/// <summary>The names of the columns the criteria compare.</summary>
		private static void CriteriaColumns(SqlExpression expression, List<string> names) {
			if (expression is SqlCondition) {
				CriteriaColumns(((SqlCondition)expression).GetLeft(), names);
				CriteriaColumns(((SqlCondition)expression).GetRight(), names);
			} else if (expression is SqlConditionNot) {
				CriteriaColumns(((SqlConditionNot)expression).GetCondition(), names);
			} else if (expression is SqlCriteria) {
				CriteriaColumns(((SqlCriteria)expression).GetLeft(), names);
				CriteriaColumns(((SqlCriteria)expression).GetRight(), names);
			} else if (expression is SqlColumn && !(expression is SqlFormulaColumn)) {
				names.Add(((SqlColumn)expression).GetColumnName());
			}
		}

		/// <summary>Whether the row meets the criteria: each compared column takes the row's value.</summary>
		private static bool Test(SqlExpression expression, OperationItem row) {
			if (expression is SqlCondition) {
				SqlCondition condition = (SqlCondition)expression;
				return condition.GetLogicOp() == SqlLogicalOperator.Or ? Test(condition.GetLeft(), row) || Test(condition.GetRight(), row) : Test(condition.GetLeft(), row) && Test(condition.GetRight(), row);
			}
			if (expression is SqlConditionNot) {
				return !Test(((SqlConditionNot)expression).GetCondition(), row);
			}
			SqlCriteria criteria = (SqlCriteria)expression;
			return new SqlCriteria(RowValue(criteria.GetLeft(), row), criteria.GetOperator(), criteria.GetCustomOp(), RowValue(criteria.GetRight(), row), criteria.GetEscape()).Evaluate().GetValueAsBool();
		}

		private static SqlExpression RowValue(SqlExpression expression, OperationItem row) {
			SqlColumn column = expression as SqlColumn;
			if (column == null || column is SqlFormulaColumn) {
				return expression;
			}
			string value = row.Fj(column.GetColumnName());
			return new SqlValueExpression(value == null ? SqlValue.GetNullValueInstance() : new SqlValue(value));
		}

		/// <summary>Runs the SELECT through the search operation; the rows it returns.</summary>
		private OperationItem[] Run(SqlParser parser) {
			OperationContext context = new OperationContext();
			context.Ph("connection", connection);
			context.Ph("query", parser);
			Type search = ProviderConfiguration.U.n(Prefix + (IsODataV1() ? "ODATAV1EXECUTESEARCH" : "EXECUTESEARCH"));
			return context.PI(Activator.CreateInstance(search, true), new OperationItem());
		}

		/// <summary>
		/// The query slicer (the QuerySlicer option, ParentKeySlicer): a SELECT from a table that sits below
		/// parents (Tasks below Projects, Tasks_Calendar below Projects and Tasks...) whose criteria
		/// give no value for a parent key runs once for each parent row, with "key = value" added
		/// to its criteria. The parents of each key are the entity sets the table's address names
		/// ("Projects{0}/Tasks{1}/Calendar"), read one level after another. Null when no slicing is
		/// needed.
		/// </summary>
		private OperationItem[] Sliced(SqlParser parser) {
			Type slicerClass = connection.GetDbOption(DbOptions.QuerySlicer) as Type;
			SqlQueryStatement select = parser.GetSelect();
			if (slicerClass == null || select == null || select.GetTableName() == null) {
				return null;
			}
			jeR slicer = (jeR)Activator.CreateInstance(slicerClass, true);
			slicer.dx();
			string[] keys = slicer.H.n(Bc.hg(select.GetTableName()));
			if (keys == null) {
				return null;
			}
			SqlConditionNode criteria = select.GetCriteria();
			bool[] given = new bool[keys.Length];
			bool missing = false;
			for (int i = 0; i < keys.Length; i++) {
				given[i] = (criteria != null && OperationHelpers.HI(criteria, keys[i]) != null) || (Bc.DY(keys[i], "ProjectId") && !Bc.EE(connection.GetConnectionProperty("ProjectId")));
				missing |= !given[i];
			}
			if (!missing) {
				return null;
			}
			OperationContext context = new OperationContext();
			context.Ph("connection", connection);
			string[] segments = Bc.Qa(OperationHelpers.G(context, select.GetTableName(), true).GetExtraInfo("other:TableHref"), "/");
			// Each combination of parent key values, the keys given by the criteria left out.
			List<List<KeyValuePair<string, string>>> parents = new List<List<KeyValuePair<string, string>>> { new List<KeyValuePair<string, string>>() };
			for (int i = 0; i < keys.Length; i++) {
				if (given[i]) {
					continue;
				}
				string parentTable = null;
				foreach (string segment in segments) {
					if (segment.EndsWith("{" + i + "}")) {
						parentTable = segment.Substring(0, segment.Length - ("{" + i + "}").Length);
					}
				}
				if (parentTable == null) {
					return null;
				}
				List<List<KeyValuePair<string, string>>> next = new List<List<KeyValuePair<string, string>>>();
				List<string> listed = InValues(criteria, keys[i]);
				if (listed != null) {
					// "key IN (...)" names the parents itself.
					foreach (List<KeyValuePair<string, string>> known in parents) {
						foreach (string value in listed) {
							List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>(known);
							values.Add(new KeyValuePair<string, string>(keys[i], value));
							next.Add(values);
						}
					}
					parents = next;
					continue;
				}
				foreach (List<KeyValuePair<string, string>> known in parents) {
					SqlParser parentQuery = new SqlParser("SELECT Id FROM [" + parentTable + "]");
					parentQuery.GetSelect().SetCriteria(And(KnownCriteria(criteria, keys, i), Equal(known)));
					foreach (OperationItem parent in Sliced(parentQuery) ?? Search(parentQuery)) {
						List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>(known);
						values.Add(new KeyValuePair<string, string>(keys[i], parent.Fj("Id")));
						next.Add(values);
					}
				}
				parents = next;
			}
			// A COUNT is counted in each slice: the counts add up to the count of the query, one row
			// when the query selects counts alone, else set in every row.
			List<string> counts = CountColumns(select);
			long total = 0;
			List<OperationItem> rows = new List<OperationItem>();
			// LIMIT, OFFSET and ORDER BY hold for the rows of all slices together: each slice is read
			// whole, and the rows are sorted and cut here.
			int limit = select.GetLimit(), offset = Math.Max(select.GetOffset(), 0);
			SqlExpression limitExpr = select.GetLimitExpr(), offsetExpr = select.GetOffsetExpr();
			select.SetLimitExpr(null);
			select.SetOffsetExpr(null);
			// The ORDER BY columns are read as well, to sort by.
			List<SqlColumn> added = new List<SqlColumn>();
			if (!select.IsAsteriskQuery() && counts.Count == 0) {
				foreach (SqlOrderSpec spec in select.GetOrderBy()) {
					SqlColumn sortColumn = spec.GetExpr() as SqlColumn;
					bool selected = sortColumn == null || sortColumn is SqlFormulaColumn;
					foreach (SqlColumn column in select.GetColumns()) {
						selected |= sortColumn != null && Bc.DY(column.GetColumnName(), sortColumn.GetColumnName());
					}
					if (!selected) {
						SqlColumn column = new SqlGeneralColumn(sortColumn.GetColumnName());
						added.Add(column);
						select.GetColumns().Add(column);
					}
				}
			}
			try {
				foreach (List<KeyValuePair<string, string>> values in parents) {
					select.SetCriteria(And(criteria, Equal(values)));
					OperationItem[] slice;
					try {
						slice = Search(parser);
					} catch (Pj) {
						// The parent has no entity at that address (a period without a timesheet).
						continue;
					}
					long sliceCount;
					if (counts.Count > 0 && slice.Length > 0 && long.TryParse(slice[0].Fj(counts[0]), out sliceCount)) {
						total += sliceCount;
					}
					rows.AddRange(slice);
				}
			} finally {
				select.SetCriteria(criteria);
				select.SetLimitExpr(limitExpr);
				select.SetOffsetExpr(offsetExpr);
				foreach (SqlColumn column in added) {
					select.GetColumns().Remove(column);
				}
			}
			if (select.GetOrderBy().Size() > 0 && counts.Count < select.GetColumns().Size()) {
				rows = OrderBy(rows, select.GetOrderBy());
			}
			if (counts.Count < select.GetColumns().Size()) {
				rows = rows.GetRange(Math.Min(offset, rows.Count), limit < 0 ? Math.Max(rows.Count - offset, 0) : Math.Min(limit, Math.Max(rows.Count - offset, 0)));
			}
			if (counts.Count > 0) {
				if (counts.Count == select.GetColumns().Size()) {
					rows = new List<OperationItem> { new OperationItem() };
				}
				foreach (OperationItem row in rows) {
					foreach (string name in counts) {
						row.RF(name, total.ToString(System.Globalization.CultureInfo.InvariantCulture));
					}
				}
			}
			return rows.ToArray();
		}

		/// <summary>The rows in the order of the ORDER BY columns (null first, numbers and dates by value, text without regard to case); equal rows keep their order.</summary>
		private static List<OperationItem> OrderBy(List<OperationItem> rows, SqlCollection<SqlOrderSpec> order) {
			List<KeyValuePair<int, OperationItem>> numbered = new List<KeyValuePair<int, OperationItem>>();
			for (int i = 0; i < rows.Count; i++) {
				numbered.Add(new KeyValuePair<int, OperationItem>(i, rows[i]));
			}
			numbered.Sort((a, b) => {
				foreach (SqlOrderSpec spec in order) {
					SqlColumn column = spec.GetExpr() as SqlColumn;
					if (column == null) {
						continue;
					}
					int compared = CompareValues(a.Value.Fj(column.GetColumnName()), b.Value.Fj(column.GetColumnName()));
					if (compared != 0) {
						return spec.GetOrder() == SortOrder.Desc ? -compared : compared;
					}
				}
				return a.Key.CompareTo(b.Key);
			});
			return numbered.ConvertAll(pair => pair.Value);
		}

		private static int CompareValues(string a, string b) {
			if (a == null || b == null) {
				return a == null ? (b == null ? 0 : -1) : 1;
			}
			decimal x, y;
			if (decimal.TryParse(a, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out x) && decimal.TryParse(b, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out y)) {
				return x.CompareTo(y);
			}
			DateTime d, e;
			if (DateTime.TryParse(a, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d) && DateTime.TryParse(b, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out e)) {
				return d.CompareTo(e);
			}
			return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The "key = value" criteria of the keys before the index that the query's criteria give.</summary>
		private static SqlConditionNode KnownCriteria(SqlConditionNode criteria, string[] keys, int index) {
			List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
			for (int i = 0; i < index; i++) {
				string value = criteria == null ? null : OperationHelpers.HI(criteria, keys[i]);
				if (value != null) {
					values.Add(new KeyValuePair<string, string>(keys[i], value));
				}
			}
			return Equal(values);
		}

		private static SqlConditionNode Equal(List<KeyValuePair<string, string>> values) {
			SqlConditionNode result = null;
			foreach (KeyValuePair<string, string> value in values) {
				result = And(result, new SqlCriteria(new SqlGeneralColumn(value.Key), ComparisonType.EQUAL, new SqlValueExpression(new SqlValue(value.Value))));
			}
			return result;
		}

		private static SqlConditionNode And(SqlConditionNode left, SqlConditionNode right) {
			return left == null ? right : right == null ? left : new SqlCondition(left, SqlLogicalOperator.And, right);
		}

		/// <summary>The part's operations under their names (MELMETRO.MSPROJECTADOOPS.X), as the scripts call them.</summary>
		private static readonly EvdeFen.Script.ScriptOperationRegistry Operations = RegisterOperations();

		private static EvdeFen.Script.ScriptOperationRegistry RegisterOperations() {
			EvdeFen.Script.ScriptOperationRegistry registry = new EvdeFen.Script.ScriptOperationRegistry();
			foreach (KeyValuePair<string, Type> entry in ProviderConfiguration.U) {
				registry.Register(entry.Key, entry.Value);
			}
			return registry;
		}

		/// <summary>Runs the stored procedure's script (CheckOut.rsb, Publish.rsb...) with the input; the rows it pushes.</summary>
		private OperationItem[] RunScript(string procedure, OperationItem input) {
			string text = ScriptResources.GetForProvider(IsODataV1() ? "ODATAV1" : "ODATAV2").GetScript(procedure + ".rsb");
			if (text == null) {
				throw new Uz("500", "The stored procedure does not exist: " + procedure + ".");
			}
			List<OperationItem> rows = new List<OperationItem>();
			OperationContext context = new OperationContext();
			context.Operations = Operations;
			context.Ph("connection", connection);
			context.SetInputItem(input);
			context.SetSink(row => rows.Add((OperationItem)row));
			try {
				EvdeFen.Script.ScriptDocument.Parse(procedure.ToUpperInvariant() + ".RSB", text).Run(context);
			} catch (EvdeFen.Script.ScriptException e) {
				// A fault of the script, or an operation it names that the part does not have, is the
				// part's own error, with the script's name.
				throw new Uz(e.Code ?? "500", e.Message);
			}
			return rows.ToArray();
		}

		/// <summary>The columns of a SELECT: the named ones, or every column of the table for *.</summary>
		private ColumnInfo[] Columns(SqlQueryStatement select) {
			ColumnInfo[] all = GetColumns(null, null, select.GetTableName());
			if (select.IsAsteriskQuery()) {
				return all;
			}
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (SqlColumn column in select.GetColumns()) {
				ColumnInfo known = Array.Find(all, c => Bc.DY(c.GetColumnName(), column.GetColumnName()));
				string alias = column.HasAlias() ? column.GetAlias() : column.GetColumnName();
				columns.Add(new ColumnInfo(columns.Count, null, null, select.GetTableName(), select.GetTableName(), column.GetColumnName(), alias, known == null ? (int)System.Data.DbType.String : known.GetDataType(), -1, known == null ? 0 : known.GetColumnSize(), 0, 0, false, false, false, known == null || known.GetIsNullable(), known != null && known.GetIsReadOnly(), known != null && known.GetIsKey(), known != null && known.GetIsAutoIncrement(), null, null, known == null ? null : known.GetExtraInfos()));
			}
			return columns.ToArray();
		}

		/// <summary>A statement of the data access: the query and its settings.</summary>
		private sealed class Statement : IDataStatement {
			private readonly IDataConnection connection;
			private SQLQuery query;
			private QueryParameterCollection parameters;
			private int timeout;
			private bool passThrough;
			private bool disableThreading;

			public Statement(IDataConnection connection, SQLQuery query) {
				this.connection = connection;
				this.query = query;
			}

			public IDataConnection GetConnection() { return connection; }
			public string GetUserStatementId() { return query == null ? null : query.GetUserStatementId(); }
			public int GetTimeout() { return timeout; }
			public void SetTimeout(int value) { timeout = value; }
			public bool GetQueryPassThrough() { return passThrough; }
			public void SetQueryPassThrough(bool value) { passThrough = value; }
			public SQLQuery GetQuery() { return query; }
			public void SetQuery(SQLQuery value) { query = value; }
			public QueryParameterCollection GetQueryParameters() { return parameters; }
			public void SetQueryParameters(QueryParameterCollection value) { parameters = value; }
			public void Close() { }
			public void SetDisableThreading(bool value) { disableThreading = value; }
			public bool GetDisableThreading() { return disableThreading; }
		}

		/// <summary>The rows of an operation as a result set: each value read by column name and typed by the column.</summary>
		private sealed class Rows : ResultSetBase {
			private readonly ColumnInfo[] columns;
			private readonly OperationItem[] rows;
			private readonly int affected;
			private int position = -1;

			public Rows(ColumnInfo[] columns, OperationItem[] rows, int affected) {
				this.columns = columns;
				this.rows = rows;
				this.affected = affected;
			}

			public override bool Next() {
				if (position < rows.Length) {
					position++;
				}
				return position < rows.Length;
			}

			public override bool Previous() {
				if (position >= 0) {
					position--;
				}
				return position >= 0;
			}

			public override bool Absolute(int row) {
				position = row;
				return position >= 0 && position < rows.Length;
			}

			public override void Close() {
				position = rows.Length;
			}

			public override ColumnInfo[] GetMetadata() {
				return columns;
			}

			public override int GetColumnCount() {
				return columns.Length;
			}

			public override int GetRowsAffected() {
				return affected;
			}

			public override object GetValue(int colIndex) {
				return GetValue(colIndex, columns[colIndex].GetDataType());
			}

			public override object GetValue(int colIndex, int dataType) {
				string text = rows[position].Fj(columns[colIndex].GetColumnName());
				if (text == null) {
					return DBNull.Value;
				}
				CultureInfo invariant = CultureInfo.InvariantCulture;
				switch ((System.Data.DbType)dataType) {
					case System.Data.DbType.Boolean: return Bc.GetBoolean(text, false);
					case System.Data.DbType.Int16: return short.Parse(text, invariant);
					case System.Data.DbType.Int32: return int.Parse(text, invariant);
					case System.Data.DbType.Int64: return long.Parse(text, invariant);
					case System.Data.DbType.Double: return double.Parse(text, invariant);
					case System.Data.DbType.Decimal: return decimal.Parse(text, invariant);
					case System.Data.DbType.DateTime: return DateTime.Parse(text, invariant, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
					case System.Data.DbType.Guid: return new Guid(text);
				}
				return text;
			}
		}

		public void Connect() {
		}

		public void Disconnect() {
		}

		public void Reset() {
			tables = null;
			views = null;
			columns = null;
		}

		public void SetAutoCommit(bool commitOption) {
		}

		public void BeginTransaction() {
		}

		public void CommitTransaction() {
		}

		public void RollbackTransaction() {
		}

		public void SetIsolationLevel(int level) {
		}

		public void CancelQuery(IDataStatement statement) {
		}
	}
}
