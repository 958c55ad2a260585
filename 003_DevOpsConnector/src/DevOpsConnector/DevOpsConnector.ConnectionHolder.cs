/*
 * Pairs a DbConnection with a flag that says whether the holder owns it; the one-argument
 * constructor sets that flag to true.
 */
namespace DevOpsConnector
{
	internal class ConnectionHolder
	{
		public System.Data.Common.DbConnection Connection;
		public bool OwnsConnection = true;
		public ConnectionHolder(System.Data.Common.DbConnection connection) : this(connection, true)
		{
		}
		public ConnectionHolder(System.Data.Common.DbConnection connection, bool ownsConnection)
		{
			this.Connection = connection;
			this.OwnsConnection = ownsConnection;
		}
	}
}
