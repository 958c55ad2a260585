using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// What the service operation is told for one call: the URL, the HTTP method, the request
	/// body, the JSON path of the rows (and a sub path under each), and per column the path of an
	/// aggregate value or of a delimited list. The operation reads it from the request attribute
	/// "OpSettings".
	/// </summary>
	internal class IOperationSettings {
		private string url;
		private string resultPath;
		private string subPath;
		private string operation;
		private string body;
		private readonly CacheDictionary<string, string> aggregatePaths = new CacheDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly CacheDictionary<string, string> delimitedPaths = new CacheDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public void SetUrl(string value) { url = value; }
		public void Gh(string value) { url = value; }
		public string GetUrl() { return url; }

		public void SetResultPath(string value) { resultPath = value; }
		public void w(string value) { resultPath = value; }
		public string GetResultPath() { return resultPath; }

		public void b(string value) { subPath = value; }
		public string GetSubPath() { return subPath; }

		public void SetOperation(string value) { operation = value; }
		public void P(string value) { operation = value; }
		public string GetOperation() { return operation; }

		public void n(string value) { body = value; }
		public string GetBody() { return body; }

		public void k(string column, string path) { aggregatePaths.Put(column, path); }
		public CacheDictionary<string, string> GetAggregatePaths() { return aggregatePaths; }

		public void X(string column, string path) { delimitedPaths.Put(column, path); }
		public CacheDictionary<string, string> GetDelimitedPaths() { return delimitedPaths; }
	}
}
