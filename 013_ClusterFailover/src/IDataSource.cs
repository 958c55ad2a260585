using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// A data source as the system tables and the slicer see it: a data connection with its
  /// metadata reads (columns S, primary keys r, foreign keys y, indexes V, procedure parameters t),
  /// typed reads of its properties (HX), its type helpers, its log (v), and the procedure
  /// checks and definitions (FI, Fy, a, F, CH).
  /// </summary>
  internal interface IDataSource : IDataConnection {
    ColumnInfo[] S(string catalog, string schema, string table, ColumnQueryOptions options);
    PrimaryKeyInfo[] r(string catalog, string schema, string table, string keyName);
    ForeignKeyInfo[] y(string catalog, string schema, string table, int keyType);
    IndexInfo[] V(string catalog, string schema, string table, IndexQueryOptions options);
    SpParameterInfo[] t(string catalog, string schema, string procedure, ProcedureQueryOptions options);
    bool HX(string name, bool defaultValue);
    void v(string message, int level, string module, string subModule);
    TypeSizer FC();
    TypeMapping FV();
    /// <summary>Whether the data source allows an operation.</summary>
    bool FI(DataSourceOperation operation);
    /// <summary>Whether a read-only data source still allows procedure calls.</summary>
    bool Fy();
    /// <summary>The definition of a procedure, or null.</summary>
    ProcedureRecordset a(string catalog, string schema, string procedure, bool exact);
    /// <summary>The parameters of a procedure.</summary>
    ProcedureInfo F(string catalog, string schema, string procedure);
    /// <summary>How parameters are bound.</summary>
    object CH();
  }
}
