using EvdeFen.Sql;

namespace SharePointConnector
{
  /// <summary>
  /// The state half of TableListProxy: the tables, views and schemas it lists.
  /// </summary>
  internal partial class TableListProxy
  {
    private static TableInfo[] TableEntries;

    private static TableInfo[] ViewEntries;

    private static SchemaInfo[] SchemaEntries;

    public TableListProxy(IDataConnection connection, IDataAccess next)
      : base(connection, next)
    {
    }
  }
}
