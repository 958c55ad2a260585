using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Every IFunction member throws NotImplementedException, including the metadata getters, so
	/// even asking for the name or argument counts fails at run time.
	/// </summary>
	internal class AvgFunction : EvdeFen.Sql.IFunction {
		public object Evaluate(FunctionEvaluationContext ctx, object[] parameters) { throw new NotImplementedException("AvgFunction.Evaluate"); }
		public int GetMaxArgs() { throw new NotImplementedException("AvgFunction.GetMaxArgs"); }
		public int GetMinArgs() { throw new NotImplementedException("AvgFunction.GetMinArgs"); }
		public string GetName() { throw new NotImplementedException("AvgFunction.GetName"); }
		public int GetReturnDataType() { throw new NotImplementedException("AvgFunction.GetReturnDataType"); }
		public bool IsAggregateFunction() { throw new NotImplementedException("AvgFunction.IsAggregateFunction"); }
		public bool IsPreEvaluatable() { throw new NotImplementedException("AvgFunction.IsPreEvaluatable"); }
		public bool IsServerSideFunction() { throw new NotImplementedException("AvgFunction.IsServerSideFunction"); }
		public IFunctionArg Prepare(IFunctionArg[] args) { throw new NotImplementedException("AvgFunction.Prepare"); }
		/// <summary>
		/// The constructor ignores its arguments and never throws.
		/// </summary>
		internal AvgFunction(params object[] args) { }
	}
}
