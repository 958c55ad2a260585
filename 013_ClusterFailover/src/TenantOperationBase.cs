using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The base of the operations that run a statement against the API of the connection's tenant:
  /// what they run with, taken from the query in Initialize.
  /// </summary>
  internal abstract class TenantOperationBase {
    protected internal IRequestContext Properties;
    protected internal ConnectionContext Connection;
    protected internal SqlParser Parser;
    protected internal QueryParameterCollection Parameters;
    protected internal RequestRunner Context;
    protected internal SchemaType Schema;
    protected internal XeroFilterBuilder QueryOptions;

    /// <summary>Takes the connection, statement, parameters, request values and runner of the query.</summary>
    protected internal void Initialize(global::QueryResult query) {
      Connection = (ConnectionContext)query.GetItem("connection");
      Parser = (SqlParser)query.GetItem("query");
      Parameters = (QueryParameterCollection)query.GetItem("parameters");
      Properties = (IRequestContext)query.GetItem("request") ?? new XeroRequestContext();
      Context = (RequestRunner)query.GetItem("context");
      Schema = GetSchemaType(Connection.GetConnectionProperty("Schema"));
      QueryOptions = new XeroFilterBuilder();
      QueryOptions.SetSupportsEnhancedSql(StringHelper2.ParseBool(Connection.GetConnectionProperty("SupportEnhancedSQL"), true));
    }

    /// <summary>The API a Schema setting names; Accounting when unset.</summary>
    internal static SchemaType GetSchemaType(string schema) {
      if (StringHelper2.EqualsIgnoreCase(schema, "ASSETS"))
        return SchemaType.Assets;
      if (StringHelper2.EqualsIgnoreCase(schema, "FILES"))
        return SchemaType.Files;
      if (StringHelper2.EqualsIgnoreCase(schema, "PAYROLLAUS"))
        return SchemaType.Payroll;
      if (StringHelper2.EqualsIgnoreCase(schema, "PROJECTS"))
        return SchemaType.Projects;
      return SchemaType.Accounting;
    }
  }
}
