using System;
using System.Data.Common;

namespace dcp210L {
	/// <summary>
	/// The connection type that DataAdapterBase asks its commands for; QC, the base of
	/// AccessConnection, derives from it.
	/// </summary>
	public abstract class ConnectionBase : DbConnection {
	}
}
