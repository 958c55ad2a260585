using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class MockedQuery : EvdeFen.Sql.SqlSelectStatement {
		internal dynamic SetTable(params object[] args) { throw new NotImplementedException("MockedQuery.SetTable"); }
		internal dynamic X(params object[] args) { throw new NotImplementedException("MockedQuery.X"); }
		internal MockedQuery(params object[] args) { }
		internal dynamic GetSource(params object[] args) { throw new NotImplementedException("MockedQuery.GetSource"); }
		internal dynamic M(params object[] args) { throw new NotImplementedException("MockedQuery.M"); }
		internal dynamic S(params object[] args) { throw new NotImplementedException("MockedQuery.S"); }
	}
}
