using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>
  /// Base of the handlers that take a whole call (procedures, metadata, batch requests): vs takes
  /// the call's context, settings, connection, statement and table; W describes the request and
  /// D is the HTTP client. The members marked dynamic are compile-only (plain, no behaviour yet).
  /// </summary>
  internal class FHn {
    protected internal Ltg D;
    protected internal RequestData W = new RequestData();
    protected internal FPF O;
    protected internal void N(object client, FPF settings, Om form, object request){}

    /// <summary>
    /// Takes the call: its context (ciw), settings item (O), connection (B), parsed statement (V)
    /// and table (p), then lets the handler set itself up (vc); an OAuth setup it makes (cja) is
    /// left in the context for the OAuth procedures it calls.
    /// </summary>
    protected internal void vs(FaC context) {
      ciw = context;
      O = context.Bj();
      B = (CC)context.BW("connection");
      V = context.BW("query") as SqlParser;
      p = V != null && V.GetStatement() != null ? V.GetStatement().GetTableName() : O.BR("tablename");
      vc();
      if (cja != null)
        context.Qs("oauth", cja);
    }
    public virtual void vc(){}
    public virtual void vQ(){}
    protected internal virtual void vj(){}
    public virtual bool vU(EvdeFen.Sql.StatementType t){return false;}
    protected internal string p;
    public dynamic ciu;
    protected internal FHg cja;
    public dynamic ciz;
    protected internal FaC ciw;
    public dynamic ciy;
    protected internal SqlParser V;
    public dynamic Q;
    public dynamic c;
    public dynamic r;
    public dynamic F;
    protected internal CC B;
  }
}
