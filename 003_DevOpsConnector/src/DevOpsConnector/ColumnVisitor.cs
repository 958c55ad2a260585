using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// K and Q are not virtual and both throw NotImplementedException, so subclasses inherit the
	/// throwing versions.
	/// </summary>
	internal class ColumnVisitor {
		internal dynamic K(params object[] args) { throw new NotImplementedException("ColumnVisitor.K"); }
		internal dynamic Q(params object[] args) { throw new NotImplementedException("ColumnVisitor.Q"); }
	}
}
