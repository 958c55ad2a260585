using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvdeFen.Script;
using Newtonsoft.Json.Linq;

namespace dho210N {
  /// <summary>
  /// Operation context of the runtime: the input item, the output rows, named objects (the
  /// "connection" the handlers read their settings through), calls of other operations (Call) and
  /// the requests that the handlers describe in a settings item (SendRequest).
  /// </summary>
  internal class HubSpotOperationContext : ScriptContext<HubSpotScriptItem> {

    /// <summary>
    /// The operation a script names ("MELMETRO.HUBSPOTADOOPS.SELECT"): a new handler of the type
    /// the part's operation table (HubSpotMappings.Operations) gives the name; null when it gives none.
    /// </summary>
    public override object ResolveOperation(string name) {
      foreach (KeyValuePair<string, Type> entry in HubSpotMappings.Operations)
        if (string.Equals(entry.Key, name, StringComparison.OrdinalIgnoreCase))
          return Activator.CreateInstance(entry.Value, true);
      return base.ResolveOperation(name);
    }

    /// <summary>
    /// The handlers of this part are operations (IO) that take the context. A request handler
    /// (HubSpotRequestHandler) is first given the call's connection, settings and table (HubSpotRequestHandler.LoadCall), as the ones that
    /// start without doing so themselves expect.
    /// </summary>
    protected override void Execute(object operation) {
      IO handler = operation as IO;
      if (handler == null) {
        base.Execute(operation);
        return;
      }
      HubSpotRequestHandler request = handler as HubSpotRequestHandler;
      if (request != null)
        request.LoadCall(this);
      handler.ez(this);
    }

    /// <summary>
    /// Sends the request that the settings describe through the context's connection: "url",
    /// "requesttype" (GET by default), "postdata" as the body, and the paramnames/paramvalues
    /// pairs added to the address. An error reply, or one without content, first goes to the
    /// executor when it is an RequestObserver. Each row of the JSON reply (each element under
    /// "repeatelement" when set, else the whole reply) is flattened into attributes named by
    /// their path ("a.b", "list.0.name"), copied into the output item and handed to the listener.
    /// </summary>
    public void SendRequest(object executor, HubSpotScriptItem settings, Om listener) {
      // Sink mode (HubSpotTwoPhaseReader's history reads: setusesink, propertyrepeatelement, idlist): the part's request reader
      // HubSpotApiCall reads the property versions as rows; the listener's row is the output row itself, which the
      // reader renames in place before it pushes it (HubSpotTwoPhaseReader.ProcessHistory, HubSpotReadHelpers.MapHistoryPropertyName).
      if (ax.fM(settings.GetValue("setusesink"), false)) {
        List<HubSpotScriptItem> read = new List<HubSpotScriptItem>();
        new HubSpotApiCall().ExecuteRequest(new CommandProperties(this, settings, null, read.Add));
        foreach (HubSpotScriptItem item in read) {
          HubSpotScriptItem output = GetOutputItem();
          output.CopyFrom(item);
          if (listener != null)
            listener.fv(output);
        }
        return;
      }
      JToken json;
      bool found;
      List<JToken> rows = Send(executor, settings, out json, out found);
      // A reply without the rows' path (a created record where the kind names its listing's
      // path) is itself the row.
      if (!found && json is JObject && ((JObject)json).Count > 0)
        rows.Add(json);
      // Rows below the rows' path (HubSpotInsertHandler: EcommerceSettings' property mappings) are split by the JSON writer.
      List<HubSpotScriptItem> items = new List<HubSpotScriptItem>();
      if (settings.GetValueCount("subrepeatpath") > 0 && found) {
        JsonResultWriter writer = new JsonResultWriter(new CommandProperties(this, settings, null, items.Add));
        EvdeFen.Sql.ArrayList<string> paths = new EvdeFen.Sql.ArrayList<string>(), repeat = new EvdeFen.Sql.ArrayList<string>();
        for (int i = 0; i < settings.GetValueCount("subrepeatpath"); i++)
          paths.Add(settings.GetValueAt("subrepeatpath", i));
        writer.SetSubRepeatPath(paths);
        repeat.Add(settings.GetValue("repeatelement"));
        writer.SetSchema(new XPathSchema(), repeat, true);
        writer.SetJsonContent(json.ToString());
        rows.Clear();
      }
      foreach (JToken row in rows) {
        HubSpotScriptItem item = new HubSpotScriptItem();
        Flatten(item, "", row);
        items.Add(item);
      }
      foreach (HubSpotScriptItem item in items) {
        HubSpotScriptItem output = GetOutputItem();
        output.CopyFrom(item);
        // The listener gets a row of its own holding what the output item holds (the reply's
        // values and what an executor set there): handlers that keep the rows (HubSpotInsertHandler) clear the
        // output item between them.
        HubSpotScriptItem kept = new HubSpotScriptItem();
        kept.CopyFrom(output);
        if (listener != null)
          listener.fv(kept);
      }
    }

    /// <summary>
    /// Sends the request the settings describe (as SendRequest) and gives its rows, each with the reply's
    /// plain values beside the rows (has-more, offset...) that it does not hold itself; nothing
    /// goes to the output. A reply without the rows' path (a listing address that a WHERE
    /// turned into a record's or a batch read's address) is itself the one row, or, keyed by
    /// id, gives one row per member.
    /// </summary>
    public HubSpotScriptItem[] SendRequestForRows(object executor, HubSpotScriptItem settings, HubSpotScriptItem input) {
      JToken json;
      bool found;
      List<JToken> rows = Send(executor, settings, out json, out found);
      if (!found && json is JObject && ((JObject)json).Count > 0) {
        // A reply keyed by id (a batch read) gives each member as a row; another the reply itself.
        JObject reply = (JObject)json;
        if (reply.Properties().All(p => p.Value is JObject))
          rows.AddRange(reply.Properties().Select(p => p.Value));
        else
          rows.Add(json);
      }
      List<HubSpotScriptItem> items = new List<HubSpotScriptItem>();
      foreach (JToken row in rows) {
        HubSpotScriptItem item = new HubSpotScriptItem();
        Flatten(item, "", row);
        if (json is JObject && !ReferenceEquals(row, json))
          foreach (JProperty p in ((JObject)json).Properties())
            if (p.Value is JValue && item.GetAttrCount(p.Name) == 0) {
              Flatten(item, p.Name, p.Value);
              // Also under the name the part's result schema (HubSpotApiCall) gives it: the
              // paging token, total and more-flag are read as "offset", "total", "has-more".
              string name;
              if (ResultNames.TryGetValue(p.Name, out name) && item.GetAttrCount(name) == 0)
                Flatten(item, name, p.Value);
            }
        items.Add(item);
      }
      return items.ToArray();
    }

    private static readonly Dictionary<string, string> ResultNames = new Dictionary<string, string> {
      { "vid-offset", "offset" }, { "vidOffset", "offset" }, { "time-offset", "offset" },
      { "total_count", "total" }, { "hasMore", "has-more" }
    };

    private List<JToken> Send(object executor, HubSpotScriptItem settings, out JToken json, out bool found) {
      CC connection = (CC)GetObject("connection");
      StringBuilder url = new StringBuilder(settings.GetValue("url"));
      int count = settings.GetValueCount("paramnames");
      for (int i = 0; i < count; i++) {
        url.Append(url.ToString().Contains("?") ? "&" : "?");
        url.Append(Uri.EscapeDataString(settings.GetValueAt("paramnames", i))).Append('=').Append(Uri.EscapeDataString(settings.GetValueAt("paramvalues", i) ?? ""));
      }
      string method = settings.GetValue("requesttype");
      method = string.IsNullOrEmpty(method) ? "GET" : method.ToUpperInvariant();
      string body = settings.GetValue("postdata");
      RequestObserver iterator = executor as RequestObserver;
      if (iterator != null) {
        iterator.H = this;
        iterator.hB(method);
      }
      string reply = null;
      try {
        reply = connection.Send(method, url.ToString(), body);
        HubSpotPlainRequestOperation plain = executor as HubSpotPlainRequestOperation;
        if (plain != null)
          plain.Status = connection.Status;
        // A reply without content goes to the iterator, which may count it as success.
        if (iterator != null && connection.Status == 204) {
          iterator.ckc = new RequestObserver.Status(204);
          iterator.hh(null);
        }
      } catch (System.Data.Common.DbException ex) when (iterator != null) {
        iterator.ckc = new RequestObserver.Status(ex.ErrorCode);
        iterator.hh(ex);
      }
      found = true;
      json = string.IsNullOrWhiteSpace(reply) ? new JObject() : JToken.Parse(reply);
      List<JToken> rows = new List<JToken>();
      // The metadata handlers (HubSpotV3ListTablesHandler) name the rows' path repeatElementXpath.
      string repeat = settings.GetValue("repeatelement") ?? settings.GetValue("repeatElementXpath");
      if (string.IsNullOrWhiteSpace(reply)) {
        // A reply without content is one empty row, whatever path the rows were to be read at.
        rows.Add(json);
      } else if (!string.IsNullOrEmpty(repeat)) {
        JToken at = json;
        string last = null;
        foreach (string step in repeat.Split('/')) {
          if (step.Length == 0 || step == "json")
            continue;
          at = at is JObject ? at[step] : null;
          last = step;
        }
        if (at is JArray)
          rows.AddRange((JArray)at);
        else if (at is JValue && last != null)
          rows.Add(new JObject(new JProperty(last, at)));
        else if (at != null)
          rows.Add(at);
        found = at != null;
      } else {
        rows.Add(json);
      }
      return rows;
    }

    private static void Flatten(HubSpotScriptItem item, string prefix, JToken token) {
      if (token is JObject) {
        foreach (JProperty p in ((JObject)token).Properties())
          Flatten(item, prefix.Length == 0 ? p.Name : prefix + "." + p.Name, p.Value);
      } else if (token is JArray) {
        int i = 0;
        foreach (JToken element in (JArray)token)
          Flatten(item, prefix + "." + (i++), element);
      } else if (prefix.Length > 0) {
        item.SetAttr(prefix, token.Type == JTokenType.Null ? null : token.Type == JTokenType.Boolean ? ((bool)token ? "true" : "false") : token.ToString());
      }
    }
  }
}
