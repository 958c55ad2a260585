using System;
using System.Globalization;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The cluster of the connection's servers: the main Server/Port and its AlternateServers. Each
  /// channel is one server address, and a channel change points the connection at the new server,
  /// so that the next call of the data access reaches it.
  /// </summary>
  internal sealed class ServerClusterConnection : ClusterConnection {
    public ServerClusterConnection(ConnectionContext context) {
      this.connectionContext = context;
    }

    protected internal override ChannelDescriptor CreateChannel(string host, int port) {
      return new ChannelDescriptor(host, port);
    }

    protected internal override void NotifyChannelChanged(IDataAccess access, ChannelDescriptor previous, ChannelDescriptor current) {
      connectionContext.SetConnectionProperty("Server", current.Host);
      connectionContext.SetConnectionProperty("Port", current.Port.ToString(CultureInfo.InvariantCulture));
    }
  }
}
