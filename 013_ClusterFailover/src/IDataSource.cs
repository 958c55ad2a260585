using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// A data source as the system tables and the slicer see it: a data connection with its
  /// metadata reads (columns, primary keys, foreign keys, indexes, procedure parameters),
  /// typed reads of its properties, its type helpers, its log, and the procedure
  /// checks and definitions.
  /// </summary>
  internal interface IDataSource : IDataConnection {
    ColumnInfo[] ReadColumns(string catalog, string schema, string table, ColumnQueryOptions options);
    PrimaryKeyInfo[] ReadPrimaryKeys(string catalog, string schema, string table, string keyName);
    ForeignKeyInfo[] ReadForeignKeys(string catalog, string schema, string table, int keyType);
    IndexInfo[] ReadIndexes(string catalog, string schema, string table, IndexQueryOptions options);
    SpParameterInfo[] ReadProcedureParameters(string catalog, string schema, string procedure, ProcedureQueryOptions options);
    bool GetBoolProperty(string name, bool defaultValue);
    void WriteLog(string message, int level, string module, string subModule);
    TypeSizer GetTypeSizer();
    TypeMapping GetTypeMapping();
    /// <summary>Whether the data source allows an operation.</summary>
    bool Allows(DataSourceOperation operation);
    /// <summary>Whether a read-only data source still allows procedure calls.</summary>
    bool AllowsProceduresWhenReadOnly();
    /// <summary>The definition of a procedure, or null.</summary>
    ProcedureRecordset GetProcedureRecordset(string catalog, string schema, string procedure, bool exact);
    /// <summary>The parameters of a procedure.</summary>
    ProcedureInfo GetProcedureInfo(string catalog, string schema, string procedure);
    /// <summary>How parameters are bound.</summary>
    object GetParameterBinding();
  }
}
