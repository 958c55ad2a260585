using System.Data.Common;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// A transaction on the connection. HubSpot keeps no transactions, so Commit and Rollback only
  /// end it.
  /// </summary>
  public sealed class HubSpotTransaction : DbTransaction {
    private HubSpotConnection connection;
    private readonly IsolationLevel level;

    internal HubSpotTransaction(HubSpotConnection connection) : this(connection, IsolationLevel.Unspecified) {
    }

    internal HubSpotTransaction(HubSpotConnection connection, IsolationLevel level) {
      this.connection = connection;
      this.level = level;
    }

    protected override DbConnection DbConnection {
      get { return connection; }
    }

    public override IsolationLevel IsolationLevel {
      get { return level; }
    }

    public override void Commit() {
      connection = null;
    }

    public override void Rollback() {
      connection = null;
    }
  }
}
