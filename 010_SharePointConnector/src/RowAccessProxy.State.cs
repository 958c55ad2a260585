using EvdeFen.Sql;

namespace SharePointConnector
{
  /// <summary>
  /// The state half of RowAccessProxy: the connection whose row restrictions it applies, and the
  /// column filters and row limits gathered for the query under way.
  /// </summary>
  internal partial class RowAccessProxy
  {
    private readonly ConnectionInfo connection;

    private StringMap<string, ColumnFilter> columnFilters = new StringMap<string, ColumnFilter>();

    private StringMap<string, int> tableRowLimits = new StringMap<string, int>();

    /// <summary>Whether only the AND branches of a condition count as restrictions already set.</summary>
    private bool requireAndLogic = true;

    public RowAccessProxy(ConnectionInfo connection, IDataAccess next)
      : base(connection, next)
    {
      this.connection = connection;
    }
  }
}
