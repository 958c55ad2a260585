using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The table-alias step of the rewriter chain. EvdeFen's SqlParser ties each column to its
	/// FROM item when it parses the statement, so this step leaves the statement as it is and the
	/// chain goes on with the step it wraps.
	/// </summary>
	internal sealed class TableAliasResolver : StatementVisitor {
		internal TableAliasResolver(StatementVisitor parent, IList<Exception> errors) : base(parent, errors) {
		}
	}
}
