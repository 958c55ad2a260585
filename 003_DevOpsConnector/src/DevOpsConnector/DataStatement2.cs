using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The statement the data access runs a query with: its connection, query, parameters, time-out
	/// and pass-through and threading flags; T ties it to the procedure command that runs it, whose
	/// parameter list P gives.
	/// </summary>
	internal class DataStatement2 : IDataStatement {
		private readonly IDataConnection connection;
		private SQLQuery query;
		private QueryParameterCollection parameters;
		private int timeout;
		private bool passThrough;
		private bool disableThreading;
		private ParameterInfoList procedureParameters;

		public DataStatement2(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
		}

		public IDataConnection GetConnection() { return connection; }
		public string GetUserStatementId() { return query == null ? null : query.GetBatchId(); }
		public int GetTimeout() { return timeout; }
		public void SetTimeout(int timeout) { this.timeout = timeout; }
		public bool GetQueryPassThrough() { return passThrough; }
		public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
		public SQLQuery GetQuery() { return query; }
		public void SetQuery(SQLQuery query) { this.query = query; }
		public QueryParameterCollection GetQueryParameters() { return parameters; }
		public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
		public void SetDisableThreading(bool disableThreading) { this.disableThreading = disableThreading; }
		public bool GetDisableThreading() { return disableThreading; }

		public void Close() {
		}

		/// <summary>The parameters of the procedure the statement calls, when its command gave them.</summary>
		public ParameterInfoList P() { return procedureParameters; }

		public void T(StoredProcedureCommand command) {
		}
	}
}
