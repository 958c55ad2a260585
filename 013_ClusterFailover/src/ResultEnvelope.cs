using System;

namespace Cluster.Failover {
  /// <summary>A result row on its way to a request context: its source and its payload.</summary>
  internal sealed class ResultEnvelope {
    private readonly string source;
    private readonly ResultPayload payload;

    public ResultEnvelope(string source, ResultPayload payload) {
      this.source = source;
      this.payload = payload;
    }

    /// <summary>Marks the row as taken by its reader.</summary>
    public void MarkTaken() {
      if (payload != null)
        payload.Taken = true;
    }

    internal void CopyTo(IRequestContext context) {
      if (payload != null)
        payload.CopyTo(context);
    }
  }
}
