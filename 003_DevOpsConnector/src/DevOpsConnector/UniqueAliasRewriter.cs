using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// This StatementVisitor adds only a constructor, so visiting behaviour is whatever
	/// StatementVisitor supplies.
	/// </summary>
	internal class UniqueAliasRewriter : StatementVisitor {
		internal UniqueAliasRewriter(params object[] args) { }
	}
}
