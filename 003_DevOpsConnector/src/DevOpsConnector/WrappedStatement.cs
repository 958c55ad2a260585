using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The statement ExecutionModel.WrapStatement builds: the user's statement with the engine's
	/// rewritten query and its bindings.
	/// </summary>
	internal class WrappedStatement : DataStatement {
		public WrappedStatement( IDataStatement statement, SQLQuery query, QueryBindings bindings ) : base( statement, query, bindings ) {
		}
	}
}
