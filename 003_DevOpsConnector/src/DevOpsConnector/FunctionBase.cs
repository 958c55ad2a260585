using System.Collections.Generic;
using System.Data;
using System.Management;
using System.Threading;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A function the engine can call: its name, return type (a DbType number, -99 when the
	/// arguments decide it) and the number of arguments it takes. Q is the shared value converter
	/// the functions read their arguments with.
	/// </summary>
	internal class FunctionBase : IFunction {
		internal static readonly IValueConverter Q = new ValueConverter2();

		private readonly string name;
		private readonly int returnDataType;
		private readonly int minArgs;
		private readonly int maxArgs;

		public FunctionBase(string name, int returnDataType, int minArgs, int maxArgs) {
			this.name = name;
			this.returnDataType = returnDataType;
			this.minArgs = minArgs;
			this.maxArgs = maxArgs;
		}

		public string GetName() {
			return name;
		}

		public int GetReturnDataType() {
			return returnDataType;
		}

		public int GetMinArgs() {
			return minArgs;
		}

		public int GetMaxArgs() {
			return maxArgs;
		}

		public virtual bool IsPreEvaluatable() {
			return false;
		}

		public virtual object Evaluate(EvdeFen.Sql.FunctionEvaluationContext context, object[] evaluatedArgs) {
			return default(object);
		}

		public virtual EvdeFen.Sql.IFunctionArg Prepare(EvdeFen.Sql.IFunctionArg[] args) {
			return default(EvdeFen.Sql.IFunctionArg);
		}

		public virtual bool IsServerSideFunction() {
			return default(bool);
		}

		public virtual bool IsValueFunction() {
			return default(bool);
		}

		public virtual bool Hp() {
			return default(bool);
		}


		public virtual bool IsAggregateFunction() {
			return default(bool);
		}

		protected internal dynamic T(params object[] args) { throw new NotImplementedException("FunctionBase.T"); }
	}
}
