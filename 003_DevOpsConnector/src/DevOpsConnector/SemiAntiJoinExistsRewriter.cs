using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class SemiAntiJoinExistsRewriter : NormalizationRule {
		// Normalization step not written yet: it accepts no statement, so statements pass unchanged.
		internal SemiAntiJoinExistsRewriter(params object[] args) : base(default(NormalizationOptions), null) { }
		protected internal override bool IsApplicable(SqlStatement statement) { return false; }
		protected internal override void Apply(SqlStatement statement) { }
	}
}
