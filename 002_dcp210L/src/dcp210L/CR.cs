using System;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// A statement as the data accesses run it: its connection, query, parameters and timeout.
	/// </summary>
	internal sealed class CR : IDataStatement {
		private readonly IDataConnection connection;
		private SQLQuery query;
		private QueryParameterCollection parameters;
		/// <summary>
		/// Timeout stays 0 and parameters stay null until set.
		/// </summary>
		private int timeout;
		private bool passThrough;
		private bool disableThreading;

		public CR(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
		}

		public IDataConnection GetConnection() {
			return connection;
		}

		/// <summary>
		/// Always null; this statement carries no user statement id.
		/// </summary>
		public string GetUserStatementId() {
			return null;
		}

		public int GetTimeout() {
			return timeout;
		}

		public void SetTimeout(int timeout) {
			this.timeout = timeout;
		}

		public bool GetQueryPassThrough() {
			return passThrough;
		}

		public void SetQueryPassThrough(bool passThrough) {
			this.passThrough = passThrough;
		}

		public SQLQuery GetQuery() {
			return query;
		}

		public void SetQuery(SQLQuery query) {
			this.query = query;
		}

		public QueryParameterCollection GetQueryParameters() {
			return parameters;
		}

		public void SetQueryParameters(QueryParameterCollection parameters) {
			this.parameters = parameters;
		}

		/// <summary>
		/// Does nothing: the connection passed in is not closed with the statement.
		/// </summary>
		public void Close() {
		}

		public void SetDisableThreading(bool disableThreading) {
			this.disableThreading = disableThreading;
		}

		public bool GetDisableThreading() {
			return disableThreading;
		}
	}
}
