using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>
  /// The connection that the handlers read their settings through and send their requests by.
  /// </summary>
  internal class CC : IDataConnection {
    protected readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public virtual string GetCatalogName(){ return "HubSpot"; }
    public virtual string GetSchemaName(){ return GetConnectionProperty("Schema") ?? "HubSpot"; }
    public virtual DevOpsConnector.ItemList<string> ListConnectionPropertyNames(){ return new DevOpsConnector.ItemList<string>(properties.Keys); }
    public virtual string GetConnectionProperty(string name){ string v; return properties.TryGetValue(name, out v) ? v : null; }
    public virtual void SetConnectionProperty(string name, string value){ properties[name] = value; }
    public bool xR(string name, bool def){ bool b; return bool.TryParse(GetConnectionProperty(name), out b) ? b : def; }
    public virtual CatalogInfo[] GetCatalogs(){ return new CatalogInfo[0]; }
    public virtual SchemaInfo[] GetSchemas(string catalog){ return new SchemaInfo[0]; }
    public virtual TableInfo[] GetTables(string catalog, string schema, string table){ return new TableInfo[0]; }
    public virtual TableInfo[] GetViews(string catalog, string schema, string view){ return new TableInfo[0]; }
    public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table){ return new ColumnInfo[0]; }
    public virtual SpInfo[] GetProcedures(string catalog, string schema, string procedure){ return new SpInfo[0]; }
    public virtual SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure){ return new SpParameterInfo[0]; }
    public virtual object GetDbOption(DbOptions option){ return HubSpotMappings.Options.GetConfig(option); }
    public virtual void RegisterFunction(IFunction function){}
    public virtual IFunctionResolver GetFunctionResolver(SqlStatement statement){ return null; }
    public virtual ILogger GetLogger(){ return null; }

    /// <summary>The status of the last reply that Send got.</summary>
    internal int Status { get; set; }

    /// <summary>Sends one request and returns the reply body; the source's data connection does the sending.</summary>
    internal virtual string Send(string method, string url, string body, string contentType = "application/json"){ return Send(method, url, body == null ? null : Encoding.UTF8.GetBytes(body), contentType); }

    /// <summary>Sends one request with a body of bytes and returns the reply body.</summary>
    internal virtual string Send(string method, string url, byte[] body, string contentType){ throw new NotSupportedException("This connection sends no requests."); }
    /// <summary>The tables of the connection's v3 schema; the source's data connection lists them.</summary>
    internal virtual waV D(string catalog, string schema, string table, bool refresh){ return new waV(); }
    public dynamic ev(params object[] a) { return null; }
    /// <summary>Registers a stored procedure's constraint types before it runs: nothing reads them, so nothing is kept.</summary>
    public void q(string constraintTypes, string operationName) { }
    public dynamic xG(params object[] a) { return null; }
  }
}
