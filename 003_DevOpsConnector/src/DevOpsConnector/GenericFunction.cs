using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class GenericFunction : EvdeFen.Sql.IFunction {
		public object Evaluate(FunctionEvaluationContext ctx, object[] parameters) { throw new NotImplementedException("GenericFunction.Evaluate"); }
		public int GetMaxArgs() { throw new NotImplementedException("GenericFunction.GetMaxArgs"); }
		public int GetMinArgs() { throw new NotImplementedException("GenericFunction.GetMinArgs"); }
		public string GetName() { throw new NotImplementedException("GenericFunction.GetName"); }
		public int GetReturnDataType() { throw new NotImplementedException("GenericFunction.GetReturnDataType"); }
		public bool IsAggregateFunction() { throw new NotImplementedException("GenericFunction.IsAggregateFunction"); }
		public bool IsPreEvaluatable() { throw new NotImplementedException("GenericFunction.IsPreEvaluatable"); }
		public bool IsServerSideFunction() { throw new NotImplementedException("GenericFunction.IsServerSideFunction"); }
		public IFunctionArg Prepare(IFunctionArg[] args) { throw new NotImplementedException("GenericFunction.Prepare"); }
		internal GenericFunction(params object[] args) { }
	}
}
