using System;
using EvdeFen.Script;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Reads a query's rows by running the request's script (else its table's script, table.rsd)
	/// a page at a time, with the
	/// method of the statement (GET to read; POST, MERGE, DELETE to write). The operation the
	/// script calls reports the next page (the "pageprovider", Vl/WriteRow); its marker is handed
	/// to the next run as rows@next, and reading stops when a run reports none.
	/// </summary>
	internal class SequentialReader : IRowSource {
		protected internal readonly DataAccessBase access;
		protected internal readonly DevOpsConnection connection;
		protected internal readonly IRequestContext context;
		protected internal readonly IDataStatement statement;
		protected internal readonly SQLQuery query;
		protected internal readonly QueryParameterCollection parameters;
		protected internal readonly object state;
		private readonly ObjectDictionary properties = new ObjectDictionary();
		private readonly RowCollection rows = new RowCollection();
		private bool started;
		private string nextKey;
		private Exception lastError;
		private ItemList<DataRow2> lastPage;

		public SequentialReader(DataAccessBase access, DevOpsConnection connection, IRequestContext context, IDataStatement statement, SQLQuery query, QueryParameterCollection parameters, object state, ObjectDictionary options) {
			this.access = access;
			this.connection = connection;
			this.context = context;
			this.statement = statement;
			this.query = query;
			this.parameters = parameters;
			this.state = state;
			properties.Put("pageprovider", this);
		}

		public SQLQuery Command { get { return query; } }
		public ObjectDictionary Properties { get { return properties; } }

		/// <summary>The marker of the next page, as the operation reports it.</summary>
		public virtual void WriteRow(string row) {
			if (!StringUtil.QL(row)) {
				nextKey = row;
			}
		}

		public virtual void Reset() {
			started = false;
			nextKey = null;
			rows.TakeRows();
		}

		public virtual bool HasNext() {
			return !started || nextKey != null;
		}

		public string GetNextKey() {
			return nextKey;
		}

		public virtual ItemList<DataRow2> FetchPage() {
			if (!HasNext()) {
				return new ItemList<DataRow2>();
			}
			string key = nextKey;
			started = true;
			nextKey = null;
			try {
				RunScript(key);
			} catch (DataAccessException e) {
				lastError = e;
				throw;
			}
			lastPage = rows.TakeRows();
			return lastPage;
		}

		/// <summary>
		/// The rows read so far (the page FetchPage last returned); reading further pages is left
		/// to the result set that holds this reader.
		/// </summary>
		public ItemList<DataRow2> FetchAllRows() {
			return lastPage ?? new ItemList<DataRow2>();
		}

		public ColumnGroup GetMetadata() {
			SqlStatement sql = query == null || query.GetQuery() == null ? null : query.GetQuery().GetStatement();
			string table = sql == null ? null : sql.GetTableName();
			return table == null ? new ColumnGroup() : ColumnLister.GetColumns(connection, table);
		}

		public Exception GetLastError() {
			return lastError;
		}

		/// <summary>The method the table script runs for the statement.</summary>
		protected internal virtual string MethodOf(StatementType type) {
			switch (type) {
				case StatementType.INSERT: case StatementType.UPSERT: return "POST";
				case StatementType.UPDATE: case StatementType.MERGE: return "MERGE";
				case StatementType.DELETE: return "DELETE";
				default: return "GET";
			}
		}

		private void RunScript(string pageKey) {
			SqlParser parser = query.GetQuery();
			string table = parser.GetStatement() == null ? null : parser.GetStatement().GetTableName();
			// The request names the script that runs it (sys_data.rsd for a query); where the
			// folder holds none, the table's own script runs.
			string scriptPath = state as string;
			bool listing = table != null && table.StartsWith("sys_", StringComparison.OrdinalIgnoreCase);
			if (listing) {
				// The connection's own listings (sys_tables, sys_tablecolumns...) run their own script.
				scriptPath = null;
			}
			CacheEntry entry = StringUtil.QL(scriptPath) ? null : access.GetRequestFactory().Find(scriptPath);
			if (entry == null && !StringUtil.QL(scriptPath)) {
				// Without a Location the request's script is looked up among the shipped scripts.
				entry = access.GetRequestFactory().k(System.IO.Path.GetFileName(scriptPath));
			}
			if (entry == null && !StringUtil.QL(table)) {
				entry = access.GetRequestFactory().k(table + ".rsd");
			}
			if (entry == null) {
				throw new DataAccessException("404", "Invalid object name '" + table + "'.");
			}
			ScriptContext script = context as ScriptContext;
			if (script != null) {
				script.Method = MethodOf(parser.GetStatementType());
				script.SetSink(row => rows.Dispatch((DataRow2)row));
				if (pageKey != null) {
					script.GetInputItem().SetAttr("rows@next", pageKey);
				} else {
					script.GetInputItem().ClearAttrs("rows@next");
				}
				string described = listing ? ColumnLister.GetCriteriaValue(parser.GetStatement().GetCriteria(), "TableName") : null;
				if (!StringUtil.QL(described)) {
					// The table sys_tablecolumns describes is its script's input, as the schema request gives it.
					script.GetInputItem().SetAttr("TableName", described);
				}
			}
			foreach (string name in properties.Keys) {
				context.SetAttribute(name, properties.Get(name));
			}
			access.GetRequestFactory().LoadEntry(context, entry);
		}
	}
}
