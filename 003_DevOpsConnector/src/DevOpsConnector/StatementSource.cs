using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The run of a query decomposed here. The engine's own decomposition (IdentifierChecks,
	/// GroupedRowSet, UnionQueryBuilder and the functions SqlFunctionResolver names) is not rebuilt:
	/// what the part finishes from the rows the service returns is worked out by ParameterSource,
	/// and a query that still comes here (a UNION, an outer join, a subquery in FROM, other
	/// expressions) is refused.
	/// </summary>
	internal class StatementSource : ExecutionContext {
		internal static dynamic Log(params object[] args) { throw new NotImplementedException("StatementSource.Log"); }
		internal static dynamic R(params object[] args) { throw new NotImplementedException("StatementSource.R"); }
		internal StatementSource(IDataStatement statement, QueryParameterCollection parameters, int maxRows, ParameterSource source) : base(null, null, statement, null) {
			throw new DataAccessException("ExecuteException", "The query cannot be worked out from the rows the service returns: " + statement.GetQuery().GetQuery().GetOriginal());
		}
	}
}
