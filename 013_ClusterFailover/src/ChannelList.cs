using System;
using System.Collections.Generic;
using DevOpsConnector;

namespace Cluster.Failover {
  /// <summary>
  /// A list of the part's channels, servers and request contexts: EvdeFen's ItemList with the
  /// accessors the part calls (GetItem reads an item).
  /// </summary>
  internal class ChannelList<T> : ItemList<T> {
    public ChannelList() {
    }

    public ChannelList(int capacity) : base(capacity) {
    }

    public ChannelList(IEnumerable<T> items) : base(items) {
    }

    public T GetItem(int index) {
      return ItemAt(index);
    }

    public ColumnEnumerator<T> Iterator() {
      return new ColumnEnumerator<T>(this);
    }
  }
}
