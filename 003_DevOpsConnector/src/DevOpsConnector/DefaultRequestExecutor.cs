using System;
using System.IO;
using EvdeFen.Script;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Runs a request's script (the state names it: a path, or a file name in the script folder) in
	/// the request's context and keeps the rows the script pushes for QueryRows. A missing script
	/// fails with "Invalid object name".
	/// </summary>
	internal class DefaultRequestExecutor : global::DataAccessBase {
		private readonly CacheSession factory;
		private readonly IRequestContext context;
		private readonly object state;
		private readonly ObjectDictionary settings;
		private readonly RowCollection rows = new RowCollection();

		public DefaultRequestExecutor(CacheSession factory, IRequestContext context, object state, ObjectDictionary settings) {
			this.factory = factory;
			this.context = context;
			this.state = state;
			this.settings = settings;
		}

		public override void ExecuteWithRetry() {
			string script = state as string;
			CacheEntry entry = StringUtil.QL(script) ? null : (Path.IsPathRooted(script) ? factory.Find(script) : factory.k(script));
			if (entry == null) {
				throw new DataAccessException("404", "Invalid object name '" + script + "'.");
			}
			ScriptContext scriptContext = context as ScriptContext;
			if (scriptContext != null) {
				if (settings != null) {
					ScriptItem input = scriptContext.GetInputItem();
					foreach (string key in settings.Keys) {
						object value = settings.Get(key);
						// A list (TableType) is handed on as its comma-separated items.
						System.Collections.IEnumerable list = value as System.Collections.IEnumerable;
						input.SetAttr(key, value == null ? null : list != null && !(value is string) ? string.Join(",", System.Linq.Enumerable.Cast<object>(list)) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
					}
				}
				scriptContext.SetSink(row => rows.Dispatch((DataRow2)row));
			}
			factory.LoadEntry(context, entry);
		}

		public override ItemList<DataRow2> QueryRows() {
			return rows.TakeRows();
		}
	}
}
