using System;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// A stored procedure call: runs "EXEC name" and knows the procedure's parameters.
	/// </summary>
	internal sealed class ProcedureCallStatement : Yf {
		private readonly string procedure;

		public ProcedureCallStatement(Xv connection, string procedure) : base(connection, 4, "EXEC " + procedure) {
			this.procedure = procedure;
		}

		/// <summary>The procedure's parameters.</summary>
		public ProcedureParameterList o() {
			return new ProcedureParameterList(y().GetProcedureParameters(null, null, procedure));
		}
	}
}
