using System.Collections.Generic;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// One step of a chain of statement rewriters. Each step wraps the step it was built around
	/// (its parent): R runs this step, then the parent, so the step built last runs first.
	/// </summary>
	internal class StatementVisitor : StatementRewriter {
		private readonly StatementVisitor parent;

		internal StatementVisitor(StatementVisitor parent, IList<Exception> errors) {
			this.parent = parent;
			this.buv = errors;
		}

		internal StatementVisitor(params object[] args) { }

		public virtual void RewriteStatement(SqlStatement statement, IDataMetadata metadata) {
		}

		public virtual void Rewrite(EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.IDataMetadata metadata) {
			RewriteStatement(statement, metadata);
		}

		/// <summary>The errors the steps collect.</summary>
		internal IList<Exception> buv { get; set; }

		internal void R(SqlStatement statement, IDataMetadata metadata) {
			Rewrite(statement, metadata);
			if (parent != null) {
				parent.R(statement, metadata);
			}
		}
	}
}
