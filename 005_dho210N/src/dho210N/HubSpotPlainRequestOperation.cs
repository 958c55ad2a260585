namespace dho210N {
  /// <summary>
  /// The plain request operation: sends the request its input item describes (HubSpotOperationContext.SendRequest: url,
  /// requesttype, postdata, paramnames/paramvalues) and outputs each row of the reply.
  /// </summary>
  internal class HubSpotPlainRequestOperation : IO, Om {
    private HubSpotOperationContext context;

    /// <summary>The status of the reply to the last request sent with this operation.</summary>
    internal int Status;

    public int L() {
      return Status;
    }

    public void ez(HubSpotOperationContext context) {
      this.context = context;
      context.SendRequest(this, context.GetInputItem(), this);
    }

    public void fv(HubSpotScriptItem row) {
      context.PushItem();
    }
  }
}
