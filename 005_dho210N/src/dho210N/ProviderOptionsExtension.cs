using EvdeFen.Sql;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class ProviderOptionsExtension {
    protected internal virtual string GetMetaDataTablesSchemaName(){return null;}
    public virtual void Initialize(){}
    public dynamic GetDataConnection(params object[] a) { return null; }
    public dynamic InitializeConfiguration(params object[] a) { return null; }
  }
}
