namespace dho210N {
  /// <summary>
  /// Base of the CRM v3 connection test (HubSpotV3TestConnectionHandler): the call is taken as HubSpotCallHandler takes it, the handler
  /// names the request (vl: address r, method Q) and it goes out; a refused request throws with
  /// the service's status. Each row of the reply goes to vz.
  /// </summary>
  internal class V3TestConnectionHandlerBase : HubSpotCallHandler, IO, Om {
    public virtual void vl(){}
    public virtual void vT(){}
    public virtual void vR(gz b){}
    public virtual void vz(HubSpotScriptItem r){}
    public virtual void vG(HubSpotScriptItem r){}

    public virtual void ez(HubSpotOperationContext context) {
      TakeCall(context);
      vl();
      if (D != null) {
        W.Yj(((CallHandlerBase)this).r);
        W.q(Q);
        N(D, O, this, W);
      }
    }

    public void fv(HubSpotScriptItem row) {
      vz(row);
    }
  }
}
