using System.Collections.Generic;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class StatementVisitor {
		public virtual void RewriteStatement(SqlStatement statement, IDataMetadata metadata) {
		}

		public virtual void Rewrite(EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.IDataMetadata metadata) {
		}
	}
}
