using System;

namespace Cluster.Failover {
  /// <summary>What the provider's licence says about it; without a licence it holds nothing.</summary>
  internal sealed class ProviderMetadata {
  }
}
