using EvdeFen.Sql;
using System.Collections.Generic;

namespace dho210N {
  /// <summary>
  /// Base of the CRM v3 INSERT handlers (HubSpotV3InsertHandler): the call is taken as HubSpotCallHandler takes it (the objects
  /// request builder ciz, the HTTP client D, the table record ciy), the builder is given the
  /// statement and the table's columns (v), and the handler sets the request up (vT; vR for the
  /// rows of an INSERT ... SELECT). The request W describes (address r, method Q, rows at c) then
  /// goes out; each row of the reply goes to vz (vG for batch rows), and the rows kept (F) are the
  /// call's result, one affected row each.
  /// </summary>
  internal class V3InsertHandlerBase : HubSpotCallHandler, IO, Om {
    /// <summary>The columns of the call's table.</summary>
    public TableColumns v;
    /// <summary>The call's statement, table and request address (CallHandlerBase's), under the names the v3 handlers use.</summary>
    protected internal new SqlParser V { get { return ((CallHandlerBase)this).V; } }
    protected internal new string p { get { return ((CallHandlerBase)this).p; } }
    protected internal new string r { get { return ((CallHandlerBase)this).r; } set { ((CallHandlerBase)this).r = value; } }
    /// <summary>The result rows of a batch.</summary>
    public JavaStyleList<object> t = new JavaStyleList<object>();

    public virtual void vG(HubSpotScriptItem r){}
    public virtual void vR(gz b){}
    public virtual void vT(){}
    public virtual void vz(HubSpotScriptItem r){}

    public virtual void ez(HubSpotOperationContext context) {
      CallHandlerBase call = this;
      TakeCall(context);
      Q = "POST";
      v = gg.k(B, B.GetCatalogName(), B.GetSchemaName(), call.p);
      if (call.V.GetInsert() != null && call.V.GetInsert().GetSelect() != null) {
        vR(B.ev().J(new SqlTable(call.V.GetInsert().GetSelect().GetTableName())));
      } else {
        vT();
      }
      if (D != null) {
        W.Yj(call.r);
        W.Y(c);
        W.q(Q);
        N(D, O, this, W);
      }
      CallResults.M(ciw, call.F.Size());
      CallResults.t(ciw, call.F);
    }

    /// <summary>The table's columns, read once for the call.</summary>
    protected internal override TableColumns Columns() {
      return v;
    }

    public void fv(HubSpotScriptItem row) {
      vz(row);
    }
  }
}
