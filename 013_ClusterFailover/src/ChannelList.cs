using System;
using System.Collections.Generic;
using DevOpsConnector;

namespace Cluster.Failover {
  /// <summary>
  /// A list of the part's channels, servers and request contexts: EvdeFen's ItemList with the
  /// short accessors the part calls (KR and GetItem read an item, LJ counts).
  /// </summary>
  internal class ChannelList<T> : ItemList<T> {
    public ChannelList() {
    }

    public ChannelList(int capacity) : base(capacity) {
    }

    public ChannelList(IEnumerable<T> items) : base(items) {
    }

    public T KR(int index) {
      return ItemAt(index);
    }

    public T GetItem(int index) {
      return ItemAt(index);
    }

    /// <summary>Replaces the item at a position.</summary>
    public void r(int index, T item) {
      ReplaceAt(index, item);
    }

    public int LJ() {
      return GetCount();
    }

    public ColumnEnumerator<T> Iterator() {
      return new ColumnEnumerator<T>(this);
    }
  }
}
