using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The options of the connection an execution layer runs on (ConnectionContext.GetOptions).
	/// </summary>
	internal sealed class ConnectionOptions {
		private readonly DataConnection connection;

		internal ConnectionOptions(DataConnection connection) {
			this.connection = connection;
		}

		internal bool GetBool(DbOptions option, bool defaultValue) {
			return connection != null ? connection.GetBoolOption(option, defaultValue) : defaultValue;
		}
	}
}
