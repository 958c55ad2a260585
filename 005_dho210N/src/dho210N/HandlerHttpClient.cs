using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace dho210N {
  /// <summary>
  /// A handler's HTTP client: p sets the address, hv the body bytes, ckd the request's content
  /// type; hB sends it through the context's connection, reads the rows of the reply at the paths
  /// of the context's "opsettings" request (RequestData) into the output item and hands the
  /// context to the listener that f.ho named (ReplyListener.R).
  /// </summary>
  internal class HandlerHttpClient {
    /// <summary>The reply side: the listener its rows go to.</summary>
    internal class Reply {
      public ReplyListener Listener;

      public Reply V() { return this; }
      public void ho(ReplyListener listener) { Listener = listener; }
    }

    private readonly HubSpotOperationContext context;
    private string url;
    private byte[] body;
    public HttpRequestPart ckd = new HttpRequestPart();
    public Reply f = new Reply();

    public HandlerHttpClient() {
    }

    public HandlerHttpClient(HubSpotOperationContext context) {
      this.context = context;
    }

    public void p(string method, string url) { this.url = url; }
    public void hv(byte[] body) { this.body = body; }
    public dynamic A(params object[] a) { return null; }

    public void hB(string method) {
      CC connection = (CC)context.GetObject("connection");
      string reply;
      try {
        reply = connection.Send(method.ToUpperInvariant(), url, body, ckd.ContentType);
      } catch (System.Data.Common.DbException ex) {
        throw new VC(ex.ErrorCode.ToString(), ex.Message, ex);
      }
      RequestData request = context.GetObject("opsettings") as RequestData;
      JToken json = string.IsNullOrWhiteSpace(reply) ? new JObject() : JToken.Parse(reply);
      List<JToken> rows = new List<JToken>();
      string path = request != null && request.RowPaths.Count > 0 ? request.RowPaths[request.RowPaths.Count - 1] : "/json";
      foreach (JToken found in System.Data.CData.HubSpot.HubSpotDataConnection.Select(json, path)) {
        if (found is JArray)
          rows.AddRange((JArray)found);
        else
          rows.Add(found);
      }
      foreach (JToken row in rows) {
        HubSpotScriptItem item = new HubSpotScriptItem();
        foreach (JProperty property in ((JObject)row).Properties())
          if (property.Value is JValue)
            item.SetAttr(property.Name, (string)property.Value);
        context.GetOutputItem().CopyFrom(item);
        if (f.Listener != null)
          f.Listener.R(context);
      }
    }
  }
}
