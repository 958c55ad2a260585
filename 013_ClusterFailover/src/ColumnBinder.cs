using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// Binds a statement's columns to the columns of its table, read through the connection: a
  /// named column to the column of that name, a wildcard to every column.
  /// </summary>
  internal sealed class ColumnBinder {
    private readonly IDataConnection connection;
    private readonly SqlStatement statement;

    public ColumnBinder(IDataConnection connection, SqlStatement statement) {
      this.connection = connection;
      this.statement = statement;
    }

    /// <summary>The statement the columns belong to.</summary>
    public SqlStatement GetStatement() {
      return statement;
    }

    /// <summary>Hands the table columns a statement column resolves to to the sink, or the error when it resolves to none.</summary>
    public void Bind(SqlColumn column, IColumnSink sink) {
      SqlTable table = statement.GetTable();
      ColumnInfo[] columns = connection.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName()) ?? new ColumnInfo[0];
      bool found = false;
      foreach (ColumnInfo info in columns) {
        if (column is SqlWildcardColumn || StringHelper2.EqualsIgnoreCase(info.GetColumnName(), column.GetColumnName())) {
          sink.CollectColumn(null, table, column, info);
          found = true;
        }
      }
      if (!found && !(column is SqlWildcardColumn))
        sink.CollectError(null, table, column, new DataAccessException("Core", "The column [" + column.GetColumnName() + "] does not exist."), new bool[1]);
    }
  }
}
