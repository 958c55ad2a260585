using EvdeFen.Sql;

namespace dho210N {
  /// <summary>
  /// Base of the CRM v3 UPDATE handlers (HubSpotV3UpdateHandler): the call is taken as HubSpotCallHandler takes it (the objects
  /// request builder ciz, the HTTP client D, the table record ciy) and the handler sets the
  /// request up (vT; vR for the rows of an UPDATE from a sub-select, sent as batches). The
  /// request W describes (address r, method Q, rows at c) then goes out by PATCH; each row of the
  /// reply goes to vz (vG for batch rows, kept in j), and the rows kept (F) are the call's result,
  /// one affected row each.
  /// </summary>
  internal class V3UpdateHandlerBase : HubSpotCallHandler, IO, Om {
    /// <summary>The result rows of a batch.</summary>
    public JavaStyleList<HubSpotScriptItem> j = new JavaStyleList<HubSpotScriptItem>();

    public virtual void vG(HubSpotScriptItem r){}
    public virtual void vR(gz b){}
    public virtual void vT(){}
    public virtual void vz(HubSpotScriptItem r){}

    public virtual void ez(HubSpotOperationContext context) {
      CallHandlerBase call = this;
      TakeCall(context);
      Q = "PATCH";
      c = "/json/";
      if (call.V.GetUpdate() != null && call.V.GetUpdate().GetSelect() != null) {
        vR(B.ev().J(new SqlTable(call.V.GetUpdate().GetSelect().GetTableName())));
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

    public void fv(HubSpotScriptItem row) {
      vz(row);
    }
  }
}
