using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class SliceStatement : EvdeFen.Sql.SqlStatement {
		/// <summary>
		/// Passes null to the SqlStatement base.
		/// </summary>
		internal SliceStatement() : base(null) { }
		public override void Accept(EvdeFen.Sql.ISqlQueryVisitor visitor) { visitor.Visit(this); }
		/// <summary>
		/// MemberwiseClone is shallow, so reference fields are shared between the clone and the
		/// original.
		/// </summary>
		public override object Clone() { return MemberwiseClone(); }
		internal dynamic R(params object[] args) { throw new NotImplementedException("SliceStatement.R"); }
		internal dynamic k(EvdeFen.Sql.SqlQueryStatement a0) { throw new NotImplementedException("SliceStatement.k"); }
	}
}
