using System;
using System.Collections.Generic;
using System.Reflection;
using EvdeFen.Script;

namespace DevOpsConnector {
	/// <summary>
	/// IRequestContext on the script runtime: DD reads the input row, gl writes the output row
	/// and Dj pushes it, Di/GetObject read the request's objects (set with SetAttribute), gi/
	/// Invoke call another operation with an input row, ge/Query collect the rows it pushes,
	/// pK/InvokeWithResults hand them to a sink.
	/// </summary>
	internal class RequestContext : ScriptContext<MutableRow>, IRequestContext {
		/// <summary>
		/// The names an operation's entry method goes by, in the order they are looked for: each
		/// operation class runs through the first public method of these names that takes one
		/// IRequestContext.
		/// </summary>
		private static readonly string[] EntryNames = new[] {
			"Route", "Download", "Delete", "ApplyProjectProperty", "ListColumns", "CleanCache",
			"PopulateIndexes", "ExecuteQuery4", "Run", "Process", "Execute"
		};

		private MutableRow state;

		public string DD(string name) { return GetInput(name); }
		public string GetString(string name) { return GetInput(name); }
		public void gl(string name, string value) { SetOutput(name, value); }
		public void SetColumn(string name, string value) { SetOutput(name, value); }
		public object Di(string name) { return GetObject(name); }
		public void SetAttribute(string name, object value) { SetObject(name, value); }
		public void gQ(string name, object value) { SetObject(name, value); }
		public void Dj() { PushItem(); }
		public void AddRow() { PushItem(); }

		/// <summary>
		/// Drops the output row filled so far without pushing it.
		/// </summary>
		public void SkipRow() { GetOutputItem().ClearAttrs("*"); }

		public DataRow2 CreateRow() { return CreateItem(); }
		public DataRow2 Dl() { return CreateItem(); }
		public DataRow2 DU() { return GetInputItem(); }
		public DataRow2 GetParameters() { return GetInputItem(); }
		public DataRow2 GetSettings() { return GetInputItem(); }

		/// <summary>
		/// The state row an iterating operation keeps between pages.
		/// </summary>
		public MutableRow DA() {
			if (state == null) state = CreateItem();
			return state;
		}

		public void gi(object operation, DataRow2 input) { Call(operation, (ScriptItem)input); }
		public void Invoke(object operation, DataRow2 input) { Call(operation, (ScriptItem)input); }
		public void DN(object operation) { Call(operation, GetInputItem()); }

		public DataRow2[] ge(object operation, DataRow2 input) { return Query(operation, input); }

		public DataRow2[] Query(object operation, DataRow2 input) {
			MutableRow[] rows = Query(operation, (ScriptItem)input);
			return rows;
		}

		/// <summary>
		/// Runs the operation and returns the rows it pushed, as the iterator state of a paged
		/// read.
		/// </summary>
		public IteratorState.RowCursor gC(object operation, DataRow2 input) { return new IteratorState.RowCursor(Query(operation, input)); }

		public void pK(object operation, DataRow2 input, IResultSink sink) {
			// A row the operation pushes becomes this context's output item while the sink handles
			// it, as the rows of a called operation do in a script, so the sink pushes it on.
			Call(operation, (ScriptItem)input, row => {
				ScriptItem output = GetOutputItem();
				output.ClearAttrs(null);
				output.CopyFrom(row);
				sink.Dispatch((DataRow2)row);
			});
			GetOutputItem().ClearAttrs(null);
		}

		public void InvokeWithResults(object operation, DataRow2 input, IResultSink sink) { pK(operation, input, sink); }

		protected override void Execute(object operation) {
			MethodInfo entry = operation == null ? null : FindEntry(operation.GetType());
			if (entry == null) {
				base.Execute(operation);
				return;
			}
			try {
				entry.Invoke(operation, new object[] { this });
			} catch (TargetInvocationException ex) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
			}
		}

		private static MethodInfo FindEntry(Type type) {
			foreach (string name in EntryNames) {
				MethodInfo method = type.GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(IRequestContext) }, null);
				if (method != null && method.ReturnType == typeof(void)) return method;
			}
			return null;
		}
	}
}
