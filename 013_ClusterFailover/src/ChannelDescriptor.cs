using System;

namespace Cluster.Failover {
  /// <summary>The server address of one cluster channel.</summary>
  internal sealed class ChannelDescriptor {
    public readonly string Host;
    public readonly int Port;

    public ChannelDescriptor(string host, int port) {
      Host = host;
      Port = port;
    }

    public override string ToString() {
      return Host + ":" + Port;
    }
  }
}
