using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// An IDataAccess that hands every call to the next link of the chain. Links that change one
  /// call derive from it and override that call.
  /// </summary>
  internal abstract class ProxyIDataAccess : IDataAccess {
    /// <summary>
    /// Kept for derived links; this base class never reads it.
    /// </summary>
    protected readonly IDataConnection Connection;
    /// <summary>
    /// Every forwarding call dereferences this, so a null next link fails on the first call.
    /// </summary>
    protected readonly IDataAccess Next;

    protected ProxyIDataAccess(IDataConnection conn, IDataAccess access) {
      this.Connection = conn;
      this.Next = access;
    }

    /// <summary>
    /// Forwarding uses the field, so overriding GetNext does not change where this class sends
    /// calls.
    /// </summary>
    public virtual IDataAccess GetNext() { return Next; }
    public virtual int GetIsolationLevel() { return Next.GetIsolationLevel(); }
    public virtual bool GetAutoCommit() { return Next.GetAutoCommit(); }
    public virtual CatalogInfo[] GetCatalogs() { return Next.GetCatalogs(); }
    public virtual SchemaInfo[] GetSchemas(string catalog) { return Next.GetSchemas(catalog); }
    public virtual TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { return Next.GetTables(catalog, schema, table, types); }
    public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table) { return Next.GetColumns(catalog, schema, table); }
    public virtual PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { return Next.GetPrimaryKeys(catalog, schema, table); }
    public virtual ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { return Next.GetForeignKeys(catalog, schema, table, keyType); }
    public virtual IndexInfo[] GetIndexes(string catalog, string schema, string table) { return Next.GetIndexes(catalog, schema, table); }
    public virtual SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return Next.GetProcedures(catalog, schema, procedure); }
    public virtual SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return Next.GetProcedureParameters(catalog, schema, procedure); }
    /// <summary>
    /// Statement creation, preparation and execution forward unchanged like the metadata reads.
    /// </summary>
    public virtual IDataStatement CreateStatement(SQLQuery query) { return Next.CreateStatement(query); }
    public virtual PreparedResult PrepareQuery(IDataStatement statement) { return Next.PrepareQuery(statement); }
    public virtual IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) { return Next.ExecuteQuery(statement, commandParameters, behavior); }
    public virtual void TestConnection() { Next.TestConnection(); }
    /// <summary>
    /// Lifecycle and transaction calls forward too; this base keeps no state of its own.
    /// </summary>
    public virtual void Connect() { Next.Connect(); }
    public virtual void Disconnect() { Next.Disconnect(); }
    public virtual void Reset() { Next.Reset(); }
    public virtual void SetAutoCommit(bool commitOption) { Next.SetAutoCommit(commitOption); }
    public virtual void BeginTransaction() { Next.BeginTransaction(); }
    public virtual void CommitTransaction() { Next.CommitTransaction(); }
    public virtual void RollbackTransaction() { Next.RollbackTransaction(); }
    public virtual void SetIsolationLevel(int level) { Next.SetIsolationLevel(level); }
    public virtual void CancelQuery(IDataStatement statement) { Next.CancelQuery(statement); }
  }
}
