using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Every IFunction member throws NotImplementedException, the name and return type getters
	/// included, so a caller cannot even inspect this function without an exception.
	/// </summary>
	internal class BigCountFunction : EvdeFen.Sql.IFunction {
		public object Evaluate(FunctionEvaluationContext ctx, object[] parameters) { throw new NotImplementedException("BigCountFunction.Evaluate"); }
		public int GetMaxArgs() { throw new NotImplementedException("BigCountFunction.GetMaxArgs"); }
		public int GetMinArgs() { throw new NotImplementedException("BigCountFunction.GetMinArgs"); }
		public string GetName() { throw new NotImplementedException("BigCountFunction.GetName"); }
		public int GetReturnDataType() { throw new NotImplementedException("BigCountFunction.GetReturnDataType"); }
		public bool IsAggregateFunction() { throw new NotImplementedException("BigCountFunction.IsAggregateFunction"); }
		public bool IsPreEvaluatable() { throw new NotImplementedException("BigCountFunction.IsPreEvaluatable"); }
		public bool IsServerSideFunction() { throw new NotImplementedException("BigCountFunction.IsServerSideFunction"); }
		public IFunctionArg Prepare(IFunctionArg[] args) { throw new NotImplementedException("BigCountFunction.Prepare"); }
		/// <summary>
		/// The constructor ignores its arguments and never throws.
		/// </summary>
		internal BigCountFunction(params object[] args) { }
	}
}
