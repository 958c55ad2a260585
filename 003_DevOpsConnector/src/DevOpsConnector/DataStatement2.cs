using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The statement the data access runs a query with (EvdeFen's plain statement); T ties it to the
	/// procedure command that runs it, whose parameter list P gives.
	/// </summary>
	internal class DataStatement2 : EvdeFen.Cache.DataStatement2 {
		private ParameterInfoList procedureParameters;

		public DataStatement2(IDataConnection connection, SQLQuery query) : base(connection, query) {
		}

		/// <summary>The parameters of the procedure the statement calls, when its command gave them.</summary>
		public ParameterInfoList P() { return procedureParameters; }

		public void T(StoredProcedureCommand command) {
			procedureParameters = command.GetProcedureParameters();
		}
	}
}
