using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// What an operation sees while it runs: its input row, the objects of the request (the
	/// connection, the query), the output row it fills and pushes, and the calls to other
	/// operations. RequestContext runs it on the script runtime.
	/// </summary>
	internal interface IRequestContext {
		string DD(string name);
		string GetString(string name);
		void gl(string name, string value);
		void SetColumn(string name, string value);
		object Di(string name);
		object GetObject(string name);
		void SetAttribute(string name, object value);
		void gQ(string name, object value);
		void Dj();
		void AddRow();
		void SkipRow();
		DataRow2 CreateRow();
		DataRow2 Dl();
		DataRow2 DU();
		MutableRow DA();
		DataRow2 GetParameters();
		DataRow2 GetSettings();
		void gi(object operation, DataRow2 input);
		void Invoke(object operation, DataRow2 input);
		void DN(object operation);
		DataRow2[] ge(object operation, DataRow2 input);
		DataRow2[] Query(object operation, DataRow2 input);
		IteratorState.RowCursor gC(object operation, DataRow2 input);
		void pK(object operation, DataRow2 input, IResultSink sink);
		void InvokeWithResults(object operation, DataRow2 input, IResultSink sink);
	}
}
