using System;

namespace Cluster.Failover {
  /// <summary>The base of the helpers that restrict and split queries on sliced tables.</summary>
  internal abstract class SliceHelperBase {
  }
}
