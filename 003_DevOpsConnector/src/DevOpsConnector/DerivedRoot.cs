using System.Data;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class DerivedRoot : CloneableExpression {
		/// <summary>
		/// BindContext does nothing and Evaluate returns the default ResultValue unless a subclass
		/// overrides them.
		/// </summary>
		public virtual void BindContext(CommandContext command) {
		}

		public virtual ResultValue Evaluate(ReaderRequest request) {
			return default(ResultValue);
		}

		protected virtual CloneableExpression CloneNode() {
			return default(CloneableExpression);
		}
		internal DerivedRoot(params object[] args) { }
	}
}
