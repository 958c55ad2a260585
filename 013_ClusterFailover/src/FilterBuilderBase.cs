using System;

namespace Cluster.Failover {
  /// <summary>The base of the builders that turn a statement's WHERE into a request filter.</summary>
  internal abstract class FilterBuilderBase {
  }
}
