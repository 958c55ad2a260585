using System;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// The parameters of a stored procedure, in the procedure's order.
	/// </summary>
	internal sealed class ProcedureParameterList {
		private readonly RtR<SpParameterInfo> parameters;

		public ProcedureParameterList(SpParameterInfo[] parameters) {
			this.parameters = new RtR<SpParameterInfo>(parameters ?? new SpParameterInfo[0]);
		}

		public RtR<SpParameterInfo> n() {
			return parameters;
		}

		public SpParameterInfo K(int index) {
			return parameters.IO(index);
		}
	}
}
