using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>
  /// Base of the handlers that take a whole call (procedures, metadata, batch requests): TakeCall takes
  /// the call's context, settings, connection, statement and table; W describes the request and
  /// D is the HTTP client. N sends a described request.
  /// </summary>
  internal class CallHandlerBase {
    protected internal HandlerHttpClient D;
    protected internal RequestData W = new RequestData();
    protected internal HubSpotScriptItem O;
    /// <summary>
    /// Sends the request that W describes (its address, else the settings' "url"; its method,
    /// else the settings' "requestType"; its body) through the call's context and hands each
    /// row of the reply, read at W's last row path, to the form.
    /// </summary>
    protected internal void N(object client, HubSpotScriptItem settings, Om form, object request) {
      RequestData described = request as RequestData ?? new RequestData();
      HubSpotScriptItem send = new HubSpotScriptItem();
      send.SetValue("url", described.Url ?? settings.GetValue("url"));
      send.SetValue("requesttype", described.Method ?? settings.GetValue("requestType") ?? settings.GetValue("requesttype"));
      if (described.Body != null)
        send.SetValue("postdata", described.Body);
      if (described.RowPaths.Count > 0)
        send.SetValue("repeatelement", described.RowPaths[described.RowPaths.Count - 1]);
      foreach (HubSpotScriptItem row in ciw.SendRequestForRows(null, send, null))
        if (form != null)
          form.fv(row);
    }

    /// <summary>
    /// Takes the call: its context (ciw), settings item (O), connection (B), parsed statement (V)
    /// and table (p), then lets the handler set itself up (vc); an OAuth setup it makes (cja) is
    /// left in the context for the OAuth procedures it calls.
    /// </summary>
    protected internal void TakeCall(HubSpotOperationContext context) {
      ciw = context;
      O = context.GetInputItem();
      B = (CC)context.GetObject("connection");
      V = context.GetObject("query") as SqlParser;
      p = V != null && V.GetStatement() != null ? V.GetStatement().GetTableName() : O.GetValue("tablename");
      vc();
      if (cja != null)
        context.SetObject("oauth", cja);
    }
    public virtual void vc(){}

    /// <summary>
    /// Gives the objects request builder (ciz), when the handler has one, the call's statement,
    /// its kind, its table and the table's columns (Columns).
    /// </summary>
    public virtual void vQ(){
      HubSpotObjectsRequestBuilder request = ciz as HubSpotObjectsRequestBuilder;
      if (request == null || V == null || V.GetStatement() == null)
        return;
      request.V(V.GetStatementType());
      request.S(p);
      request.O(V.GetStatement());
      request.q(Columns());
    }

    /// <summary>The columns of the call's table: those the CRM v3 column handler gives.</summary>
    protected internal virtual TableColumns Columns(){
      return gg.k(B, B.GetCatalogName(), B.GetSchemaName(), p);
    }
    protected internal virtual void vj(){}
    public virtual bool vU(EvdeFen.Sql.StatementType t){return false;}
    protected internal string p;
    /// <summary>The paths of an error reply that hold its message.</summary>
    public string[] ciu;
    protected internal OAuthSourceSetup cja;
    /// <summary>The request builder of the call's table (the v3 objects).</summary>
    public HubSpotObjectsRequestBuilder ciz;
    protected internal HubSpotOperationContext ciw;
    /// <summary>The record of the call's table.</summary>
    public EvdeFen.Sql.TableInfo ciy;
    protected internal SqlParser V;
    /// <summary>The request's method.</summary>
    public string Q;
    /// <summary>The path of the rows in the reply.</summary>
    public string c;
    /// <summary>The request's address.</summary>
    public string r;
    /// <summary>The rows the handler kept from the replies.</summary>
    public JavaStyleList<HubSpotScriptItem> F = new JavaStyleList<HubSpotScriptItem>();
    protected internal CC B;
  }
}
