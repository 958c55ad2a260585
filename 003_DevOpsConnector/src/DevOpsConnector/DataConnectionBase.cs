using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The connection state of a data-access layer that reconnects after recoverable errors:
	/// b makes sure the layer counts as connected before a call (R connects it), O is the number of
	/// reconnects left (the connection's MaxReconnects, 1 when unset) and vR spends one and asks
	/// for a reconnect; SetFlag(Reconnect) asks for one from outside. I refreshes what a connection
	/// holds for its requests between pages; with a personal access token or a stored OAuth token
	/// there is nothing to refresh. G reads a connection property.
	/// </summary>
	internal class DataConnectionBase {
		protected internal IDataConnection connection;
		private bool connected;
		private bool reconnect;
		private int reconnectsLeft;

		public DataConnectionBase(IDataConnection connection) {
			this.connection = connection;
			reconnectsLeft = StringUtil.P(G("MaxReconnects"), 1);
		}

		protected internal void b(ConnectionFlag flag) {
			if (!connected || reconnect) {
				R();
			}
		}

		protected internal void R() {
			connected = true;
			reconnect = false;
		}

		protected internal int O() {
			return reconnectsLeft;
		}

		protected internal void vR() {
			reconnectsLeft--;
			reconnect = true;
		}

		public void I() {
		}

		public void SetFlag(ConnectionFlag flag) {
			if (flag == ConnectionFlag.Reconnect) {
				reconnect = true;
			}
		}

		protected internal string G(string name) {
			return connection == null ? null : connection.GetConnectionProperty(name);
		}
	}
}
