using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The state one query run carries through the engine: the connection, the statement the engine
	/// runs (with its query), the user's statement it was made from, and the parameter bindings.
	/// </summary>
	internal class ExecutionContext {
		private readonly DataConnection connection;
		private readonly DataStatement statement;
		private readonly IDataStatement userStatement;
		private readonly QueryBindings bindings;

		public ExecutionContext( DataConnection connection, DataStatement statement, IDataStatement userStatement, QueryBindings bindings ) {
			this.connection = connection;
			this.statement = statement;
			this.userStatement = userStatement;
			this.bindings = bindings;
		}

		public DataConnection GetConnection() {
			return connection;
		}

		internal DataConnection rH() {
			return connection;
		}

		public DataStatement GetStatement() {
			return statement;
		}

		/// <summary>The user's statement, which the engine's own statements wrap.</summary>
		internal IDataStatement rp() {
			return userStatement;
		}

		/// <summary>The parameter bindings of the query, or null.</summary>
		internal QueryBindings rW() {
			return bindings;
		}

		/// <summary>Whether times are read as the scripts give them (the UseRSBTime option).</summary>
		internal bool rU() {
			return connection != null && connection.GetBoolOption( DbOptions.UseRSBTime, false );
		}

		/// <summary>The source converter (the connection's date formatter), or the default one.</summary>
		public ConnectionSettings3 GetConverter( bool source ) {
			return source && connection != null ? connection.AsConnection().GetDateFormatter() : ConnectionSettings3.Default;
		}
		internal dynamic rK(params object[] args) { throw new NotImplementedException("ExecutionContext.rK"); }
		internal dynamic rr(params object[] args) { throw new NotImplementedException("ExecutionContext.rr"); }
	}
}
