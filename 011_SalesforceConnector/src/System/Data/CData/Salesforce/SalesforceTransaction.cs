namespace System.Data.CData.Salesforce
{
  using System.Data.Common;

  /// <summary>
  /// A transaction on a SalesforceConnection; commit and rollback go to the native connection
  /// when the source supports transactions.
  /// </summary>
  public sealed class SalesforceTransaction : DbTransaction
  {
    private SalesforceConnection connection;
    private readonly IsolationLevel isolationLevel;
    private readonly bool native;

    internal SalesforceTransaction(SalesforceConnection connection) : this(connection, IsolationLevel.Unspecified, false) { }

    internal SalesforceTransaction(SalesforceConnection connection, IsolationLevel isolationLevel) : this(connection, isolationLevel, true) { }

    /// <summary>
    /// native is true only through the constructor that takes an isolation level. The one without
    /// it gives Unspecified, and its Commit and Rollback never reach the native connection.
    /// </summary>
    private SalesforceTransaction(SalesforceConnection connection, IsolationLevel isolationLevel, bool native)
    {
      this.connection = connection;
      this.isolationLevel = isolationLevel;
      this.native = native;
    }

    protected override DbConnection DbConnection { get { return connection; } }

    public override IsolationLevel IsolationLevel { get { return isolationLevel; } }

    public override void Commit()
    {
      if (native && connection != null) connection.DataConnection.Commit();
      // Clearing the connection ends the transaction. A second Commit or Rollback finds it null
      // and does nothing, and DbConnection then returns null.
      connection = null;
    }

    public override void Rollback()
    {
      if (native && connection != null) connection.DataConnection.Rollback();
      connection = null;
    }
  }
}
