using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Receives the table columns a statement's column resolves to, or the error of resolving it.</summary>
  internal interface IColumnSink {
    void CollectColumn(ColumnMetaReader reader, SqlTable table, SqlColumn column, ColumnInfo columnInfo);
    void CollectError(ColumnMetaReader reader, SqlTable table, SqlColumn column, DataAccessException error, bool[] handled);
  }
}
