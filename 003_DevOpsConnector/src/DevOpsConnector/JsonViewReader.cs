using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class JsonViewReader {
		internal dynamic P { get; set; }
		internal dynamic X(params object[] args) { throw new NotImplementedException("JsonViewReader.X"); }
		internal JsonViewReader(params object[] args) { }
		internal dynamic k() { throw new NotImplementedException("JsonViewReader.k"); }
		internal dynamic E() { throw new NotImplementedException("JsonViewReader.E"); }
	}
}
