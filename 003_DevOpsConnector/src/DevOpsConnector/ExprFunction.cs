using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ExprFunction : EvdeFen.Sql.IFunction {
		public object Evaluate(FunctionEvaluationContext ctx, object[] parameters) { throw new NotImplementedException("ExprFunction.Evaluate"); }
		public int GetMaxArgs() { throw new NotImplementedException("ExprFunction.GetMaxArgs"); }
		public int GetMinArgs() { throw new NotImplementedException("ExprFunction.GetMinArgs"); }
		public string GetName() { throw new NotImplementedException("ExprFunction.GetName"); }
		public int GetReturnDataType() { throw new NotImplementedException("ExprFunction.GetReturnDataType"); }
		public bool IsAggregateFunction() { throw new NotImplementedException("ExprFunction.IsAggregateFunction"); }
		public bool IsPreEvaluatable() { throw new NotImplementedException("ExprFunction.IsPreEvaluatable"); }
		public bool IsServerSideFunction() { throw new NotImplementedException("ExprFunction.IsServerSideFunction"); }
		public IFunctionArg Prepare(IFunctionArg[] args) { throw new NotImplementedException("ExprFunction.Prepare"); }
		internal static dynamic ParseOperationType(params object[] args) { throw new NotImplementedException("ExprFunction.ParseOperationType"); }
		/// <summary>
		/// The arguments are accepted and not kept.
		/// </summary>
		internal ExprFunction(params object[] args) { }
	}
}
