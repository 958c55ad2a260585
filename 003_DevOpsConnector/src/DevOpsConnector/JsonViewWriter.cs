using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class JsonViewWriter {
		internal dynamic O(params object[] args) { throw new NotImplementedException("JsonViewWriter.O"); }
		internal dynamic X(params object[] args) { throw new NotImplementedException("JsonViewWriter.X"); }
		internal dynamic d(params object[] args) { throw new NotImplementedException("JsonViewWriter.d"); }
		internal JsonViewWriter(params object[] args) { }
	}
}
