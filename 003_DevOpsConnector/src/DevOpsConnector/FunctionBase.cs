using System.Collections.Generic;
using System.Data;
using System.Management;
using System.Threading;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class FunctionBase {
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

	}
}
