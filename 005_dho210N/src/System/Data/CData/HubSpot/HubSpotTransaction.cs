using System.Data.Common;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// A transaction on the connection. HubSpot keeps no transactions, so Commit commits only what the
  /// data connection began, and Rollback only ends it.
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
      // A transaction begun on the data connection is committed there.
      if (connection != null && connection.DataConnection.GetDbMetaData(EvdeFen.Sql.DbOptions.SupportTransaction, false)) {
        connection.DataConnection.Commit();
      }
      connection = null;
    }

    public override void Rollback() {
      connection = null;
    }
  }
}
