using System;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// Base of a query evaluator: tells, for a query statement, what the provider can run.
	/// </summary>
	internal abstract class jA {
		protected internal abstract IQueryEvaluationResult qP(SqlQueryStatement statement);
	}
}
