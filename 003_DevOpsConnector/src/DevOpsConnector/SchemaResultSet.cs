using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class SchemaResultSet {
		internal dynamic GetTask(params object[] args) { throw new NotImplementedException("SchemaResultSet.GetTask"); }
	}
}
