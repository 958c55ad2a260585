using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ReflectionInvoker {
		internal dynamic J(params object[] args) { throw new NotImplementedException("ReflectionInvoker.J"); }
		internal dynamic c(params object[] args) { throw new NotImplementedException("ReflectionInvoker.c"); }
		/// <summary>
		/// The constructor accepts any arguments and keeps none of them.
		/// </summary>
		internal ReflectionInvoker(params object[] args) { }
	}
}
