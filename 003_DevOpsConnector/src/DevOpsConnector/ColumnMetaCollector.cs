using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// This adds five members to ColumnVisitor, all of which throw NotImplementedException. The
	/// constructor ignores its arguments.
	/// </summary>
	internal class ColumnMetaCollector : ColumnVisitor {
		internal dynamic O(params object[] args) { throw new NotImplementedException("ColumnMetaCollector.O"); }
		internal dynamic X(params object[] args) { throw new NotImplementedException("ColumnMetaCollector.X"); }
		internal dynamic b(params object[] args) { throw new NotImplementedException("ColumnMetaCollector.b"); }
		internal ColumnMetaCollector(params object[] args) { }
		internal dynamic P(bool a0) { throw new NotImplementedException("ColumnMetaCollector.P"); }
	}
}
