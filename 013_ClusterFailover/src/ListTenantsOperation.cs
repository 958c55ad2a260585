using System;
using System.Collections;
using System.Web.Script.Serialization;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The TENANTS operation (the Tenants view): the tenants the connection's token may read, from
  /// the API's tenant list, one row each (TenantId, TenantName, TenantType).
  /// </summary>
  internal sealed class ListTenantsOperation : TenantOperationBase, IRequestCommand {
    public void ProcessRequest(global::QueryResult query) {
      Initialize(query);
      string reply = XeroApi.SendTo(Connection, XeroApi.GetHostRoot(Connection), "GET", "connections", null, null, null);
      foreach (object item in (IEnumerable)new JavaScriptSerializer().DeserializeObject(reply)) {
        IDictionary tenant = (IDictionary)item;
        Context.SetValue("TenantId", Convert.ToString(tenant["tenantId"]));
        Context.SetValue("TenantName", Convert.ToString(tenant["tenantName"]));
        Context.SetValue("TenantType", Convert.ToString(tenant["tenantType"]));
        Context.EmitRow();
      }
    }
  }
}
