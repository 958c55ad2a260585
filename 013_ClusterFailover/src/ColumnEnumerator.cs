using System.Collections.Generic;
using DevOpsConnector;

namespace Cluster.Failover {
  /// <summary>Walks a ChannelList (ChannelList.Iterator).</summary>
  internal class ColumnEnumerator<T> : ItemEnumerator<T> {
    /// <summary>
    /// Adds nothing to ItemEnumerator; the list is handed to its constructor as given.
    /// </summary>
    public ColumnEnumerator(IList<T> items) : base(items) {
    }
  }
}
