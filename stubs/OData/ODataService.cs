// Stand-in for a remote OData v4 service, the far end of part 009_rds210v (the OData provider),
// reached through the provider's URL setting. A small HttpListener on 127.0.0.1 (free port chosen at
// run time) that keeps its entities in memory and applies the query options it is sent:
// $metadata; entity sets with $filter, $select, $orderby, $top, $skip, $count and server-driven
// paging (Prefer: odata.maxpagesize, or MaxPageSize); get, POST, PATCH/MERGE/PUT (If-Match against
// the entity's ETag), DELETE; JSON $batch (atomic); association links ({Set}(key)/{nav}/$ref);
// a function import (PeopleOlderThan) and an action import (AddYears); the CSRF token fetch
// (X-CSRF-Token: Fetch) and an OAuth token endpoint (/oauth/token).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Stubs.OData {
  public sealed class ODataService : IDisposable {
    public class EntitySet {
      public string Name, Type, Key;
      public List<KeyValuePair<string, string>> Properties = new List<KeyValuePair<string, string>>();
      public Dictionary<string, KeyValuePair<string, bool>> Navigations = new Dictionary<string, KeyValuePair<string, bool>>();
      public List<Dictionary<string, object>> Rows = new List<Dictionary<string, object>>();
      public int NextKey = 1;
      public string EdmType(string prop) { return Properties.First(p => p.Key == prop).Value; }
    }

    private readonly HttpListener listener = new HttpListener();
    private readonly Thread thread;
    private readonly JavaScriptSerializer json = new JavaScriptSerializer();
    private readonly object gate = new object();
    public readonly Dictionary<string, EntitySet> Sets = new Dictionary<string, EntitySet>();
    /// <summary>link store: "Set(key)/Nav" -> target ids ("Set(key)").</summary>
    public readonly Dictionary<string, List<string>> Links = new Dictionary<string, List<string>>();
    public readonly List<string> Requests = new List<string>();
    public readonly string Url;
    public readonly int Port;
    public int MaxPageSize = 0;
    public string CsrfToken = "csrf-" + Guid.NewGuid().ToString("N");
    public bool RequireCsrf;
    public string ClientId = "client", ClientSecret = "secret";
    public string IssuedAccessToken, IssuedRefreshToken;

    public ODataService(int port = 0) {
      EntitySet people = new EntitySet { Name = "People", Type = "Stub.Person", Key = "Id" };
      people.Properties.Add(new KeyValuePair<string, string>("Id", "Edm.Int32"));
      people.Properties.Add(new KeyValuePair<string, string>("Name", "Edm.String"));
      people.Properties.Add(new KeyValuePair<string, string>("Age", "Edm.Int32"));
      people.Properties.Add(new KeyValuePair<string, string>("City", "Edm.String"));
      people.Navigations["Orders"] = new KeyValuePair<string, bool>("Orders", true);
      EntitySet orders = new EntitySet { Name = "Orders", Type = "Stub.Order", Key = "OrderId" };
      orders.Properties.Add(new KeyValuePair<string, string>("OrderId", "Edm.Int32"));
      orders.Properties.Add(new KeyValuePair<string, string>("Amount", "Edm.Decimal"));
      orders.Properties.Add(new KeyValuePair<string, string>("Placed", "Edm.DateTimeOffset"));
      orders.Navigations["Customer"] = new KeyValuePair<string, bool>("People", false);
      Sets[people.Name] = people;
      Sets[orders.Name] = orders;

      TcpListener probe = new TcpListener(IPAddress.Loopback, port);
      probe.Start();
      Port = ((IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      Url = "http://127.0.0.1:" + Port + "/odata/";
      listener.Prefixes.Add(Url);
      listener.Prefixes.Add("http://127.0.0.1:" + Port + "/oauth/");
      listener.Start();
      thread = new Thread(Loop) { IsBackground = true };
      thread.Start();
    }

    public Dictionary<string, object> Add(string set, params object[] nameValues) {
      lock (gate) {
        Dictionary<string, object> row = new Dictionary<string, object>();
        for (int i = 0; i + 1 < nameValues.Length; i += 2)
          row[(string)nameValues[i]] = nameValues[i + 1];
        return Insert(Sets[set], row);
      }
    }

    private Dictionary<string, object> Insert(EntitySet set, Dictionary<string, object> row) {
      if (!row.ContainsKey(set.Key) || row[set.Key] == null)
        row[set.Key] = set.NextKey;
      set.NextKey = Math.Max(set.NextKey, Convert.ToInt32(row[set.Key], CultureInfo.InvariantCulture) + 1);
      if (set.Rows.Any(r => Equals(Convert.ToInt32(r[set.Key]), Convert.ToInt32(row[set.Key]))))
        throw new StubError(409, "Duplicate key.");
      foreach (KeyValuePair<string, string> p in set.Properties)
        if (!row.ContainsKey(p.Key))
          row[p.Key] = null;
      foreach (string k in row.Keys.ToList())
        if (set.Properties.All(p => p.Key != k))
          throw new StubError(400, "Unknown property " + k + ".");
      row["@version"] = 1;
      set.Rows.Add(row);
      return row;
    }

    public void Dispose() {
      try { listener.Stop(); listener.Close(); } catch (Exception) { }
    }

    private class StubError : Exception {
      public readonly int Status;
      public StubError(int status, string message) : base(message) { Status = status; }
    }

    private class Reply {
      public int Status = 200;
      public string Body = "";
      public string ContentType = "application/json";
      public Dictionary<string, string> Headers = new Dictionary<string, string>();
    }

    private void Loop() {
      while (listener.IsListening) {
        HttpListenerContext ctx;
        try { ctx = listener.GetContext(); } catch (Exception) { return; }
        ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
      }
    }

    private void Serve(HttpListenerContext ctx) {
      string body;
      using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
        body = r.ReadToEnd();
      Dictionary<string, string> headers = ctx.Request.Headers.AllKeys.ToDictionary(k => k, k => ctx.Request.Headers[k], StringComparer.OrdinalIgnoreCase);
      Reply reply;
      lock (gate) {
        Requests.Add(ctx.Request.HttpMethod + " " + ctx.Request.RawUrl);
        reply = Handle(ctx.Request.HttpMethod, ctx.Request.RawUrl, headers, body);
      }
      try {
        ctx.Response.StatusCode = reply.Status;
        ctx.Response.ContentType = reply.ContentType;
        foreach (KeyValuePair<string, string> h in reply.Headers)
          ctx.Response.Headers[h.Key] = h.Value;
        byte[] data = Encoding.UTF8.GetBytes(reply.Body ?? "");
        ctx.Response.ContentLength64 = data.Length;
        ctx.Response.OutputStream.Write(data, 0, data.Length);
        ctx.Response.Close();
      }
      catch (Exception) { }
    }

    private Reply Handle(string method, string rawUrl, Dictionary<string, string> headers, string body) {
      try {
        string path = rawUrl, query = "";
        int q = rawUrl.IndexOf('?');
        if (q >= 0) { path = rawUrl.Substring(0, q); query = rawUrl.Substring(q + 1); }
        path = Uri.UnescapeDataString(path);
        Dictionary<string, string> options = new Dictionary<string, string>();
        foreach (string part in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
          int eq = part.IndexOf('=');
          string k = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
          options[k] = eq < 0 ? "" : Uri.UnescapeDataString(part.Substring(eq + 1).Replace('+', ' '));
        }
        if (path.StartsWith("/oauth/"))
          return Token(body);
        string rel = path.Substring("/odata/".Length > path.Length ? path.Length : "/odata/".Length);
        string fetch;
        if (headers.TryGetValue("X-CSRF-Token", out fetch) && string.Equals(fetch, "Fetch", StringComparison.OrdinalIgnoreCase) && method == "GET") {
          Reply r = rel == "" ? ServiceDocument() : Route(method, rel, options, headers, body);
          r.Headers["X-CSRF-Token"] = CsrfToken;
          return r;
        }
        if (RequireCsrf && method != "GET" && (!headers.ContainsKey("X-CSRF-Token") || headers["X-CSRF-Token"] != CsrfToken))
          throw new StubError(403, "CSRF token validation failed.");
        return Route(method, rel, options, headers, body);
      }
      catch (StubError e) {
        return Error(e.Status, e.Message);
      }
      catch (Exception e) {
        return Error(400, e.Message);
      }
    }

    private Reply Error(int status, string message) {
      return new Reply { Status = status, Body = json.Serialize(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "code", status.ToString() }, { "message", message } } } }) };
    }

    private Reply Json(object o, int status = 200) {
      return new Reply { Status = status, Body = json.Serialize(o) };
    }

    private Reply ServiceDocument() {
      return Json(new Dictionary<string, object> { { "@odata.context", Url + "$metadata" }, { "value", Sets.Values.Select(s => new Dictionary<string, object> { { "name", s.Name }, { "url", s.Name } }).ToArray() } });
    }

    private Reply Route(string method, string rel, Dictionary<string, string> options, Dictionary<string, string> headers, string body) {
      if (rel == "")
        return ServiceDocument();
      if (rel == "$metadata")
        return new Reply { Body = Metadata(), ContentType = "application/xml" };
      if (rel == "$batch" && method == "POST")
        return Batch(body);
      string[] segments = rel.Split('/');
      string head = segments[0];
      int paren = head.IndexOf('(');
      string name = paren < 0 ? head : head.Substring(0, paren);
      string keyText = paren < 0 ? null : head.Substring(paren + 1, head.Length - paren - 2);
      if (name == "PeopleOlderThan" && method == "GET")
        return PeopleOlderThan(keyText);
      if (name == "AddYears" && method == "POST")
        return AddYears(body);
      EntitySet set;
      if (!Sets.TryGetValue(name, out set))
        throw new StubError(404, "Resource " + name + " not found.");
      if (keyText == null) {
        if (segments.Length > 1 && segments[1] == "$count")
          return new Reply { Body = Filter(set, options).Count().ToString(CultureInfo.InvariantCulture), ContentType = "text/plain" };
        if (method == "GET")
          return Query(set, options, headers);
        if (method == "POST") {
          Dictionary<string, object> row = Insert(set, Clean(set, json.Deserialize<Dictionary<string, object>>(body)));
          return Json(Entity(set, row, null), 201);
        }
        throw new StubError(405, "Method not allowed.");
      }
      Dictionary<string, object> entity = Find(set, keyText);
      if (segments.Length >= 3 && segments[2] == "$ref")
        return Ref(method, set, entity, segments[1], options, body);
      switch (method) {
        case "GET": {
          Reply r = Json(Entity(set, entity, null));
          r.Headers["ETag"] = ETag(entity);
          return r;
        }
        case "PATCH":
        case "MERGE":
        case "PUT": {
          string match;
          if (headers.TryGetValue("If-Match", out match) && match != "*" && match != ETag(entity))
            throw new StubError(412, "The ETag does not match.");
          Dictionary<string, object> changes = Clean(set, json.Deserialize<Dictionary<string, object>>(body));
          if (changes.ContainsKey(set.Key) && Convert.ToInt32(changes[set.Key]) != Convert.ToInt32(entity[set.Key]))
            throw new StubError(400, "The key cannot be changed.");
          if (method == "PUT")
            foreach (KeyValuePair<string, string> p in set.Properties)
              if (p.Key != set.Key) entity[p.Key] = null;
          foreach (KeyValuePair<string, object> kv in changes)
            entity[kv.Key] = kv.Value;
          entity["@version"] = (int)entity["@version"] + 1;
          return new Reply { Status = 204 };
        }
        case "DELETE":
          set.Rows.Remove(entity);
          foreach (string k in Links.Keys.Where(k => k.StartsWith(set.Name + "(" + entity[set.Key] + ")/")).ToList())
            Links.Remove(k);
          return new Reply { Status = 204 };
      }
      throw new StubError(405, "Method not allowed.");
    }

    private static string ETag(Dictionary<string, object> entity) {
      return "W/\"" + entity["@version"] + "\"";
    }

    private Dictionary<string, object> Clean(EntitySet set, Dictionary<string, object> input) {
      Dictionary<string, object> row = new Dictionary<string, object>();
      foreach (KeyValuePair<string, object> kv in input) {
        if (kv.Key.StartsWith("@"))
          continue;
        if (set.Properties.All(p => p.Key != kv.Key))
          throw new StubError(400, "Unknown property " + kv.Key + ".");
        string edm = set.EdmType(kv.Key);
        object v = kv.Value;
        if (v != null && edm == "Edm.Int32") v = Convert.ToInt32(v, CultureInfo.InvariantCulture);
        if (v != null && edm == "Edm.Decimal") v = Convert.ToDecimal(v, CultureInfo.InvariantCulture);
        row[kv.Key] = v;
      }
      return row;
    }

    private Dictionary<string, object> Find(EntitySet set, string keyText) {
      string k = keyText.Contains("=") ? keyText.Substring(keyText.IndexOf('=') + 1) : keyText;
      int key = int.Parse(k, CultureInfo.InvariantCulture);
      Dictionary<string, object> row = set.Rows.FirstOrDefault(r => Convert.ToInt32(r[set.Key]) == key);
      if (row == null)
        throw new StubError(404, "No " + set.Name + " with key " + key + ".");
      return row;
    }

    private Dictionary<string, object> Entity(EntitySet set, Dictionary<string, object> row, string[] select) {
      Dictionary<string, object> e = new Dictionary<string, object>();
      e["@odata.etag"] = ETag(row);
      foreach (KeyValuePair<string, string> p in set.Properties)
        if (select == null || select.Contains(p.Key))
          e[p.Key] = row[p.Key];
      return e;
    }

    private IEnumerable<Dictionary<string, object>> Filter(EntitySet set, Dictionary<string, string> options) {
      string filter;
      if (!options.TryGetValue("$filter", out filter) || filter == "")
        return set.Rows;
      FilterParser parser = new FilterParser(filter);
      Func<Dictionary<string, object>, object> predicate = parser.Parse();
      return set.Rows.Where(r => true.Equals(predicate(r)));
    }

    private Reply Query(EntitySet set, Dictionary<string, string> options, Dictionary<string, string> headers) {
      IEnumerable<Dictionary<string, object>> rows = Filter(set, options).ToList();
      string orderBy;
      if (options.TryGetValue("$orderby", out orderBy) && orderBy != "") {
        IOrderedEnumerable<Dictionary<string, object>> ordered = null;
        foreach (string part in orderBy.Split(',')) {
          string[] bits = part.Trim().Split(' ');
          string col = bits[0];
          if (set.Properties.All(p => p.Key != col))
            throw new StubError(400, "Unknown property " + col + " in $orderby.");
          bool desc = bits.Length > 1 && bits[1] == "desc";
          Func<Dictionary<string, object>, object> key = r => r[col];
          ordered = ordered == null
            ? (desc ? rows.OrderByDescending(key, Comparer<object>.Create(FilterParser.Compare)) : rows.OrderBy(key, Comparer<object>.Create(FilterParser.Compare)))
            : (desc ? ordered.ThenByDescending(key, Comparer<object>.Create(FilterParser.Compare)) : ordered.ThenBy(key, Comparer<object>.Create(FilterParser.Compare)));
        }
        rows = ordered;
      }
      List<Dictionary<string, object>> all = rows.ToList();
      int skip = options.ContainsKey("$skip") ? int.Parse(options["$skip"]) : 0;
      int top = options.ContainsKey("$top") ? int.Parse(options["$top"]) : int.MaxValue;
      int page = MaxPageSize;
      string prefer;
      if (headers.TryGetValue("Prefer", out prefer) && prefer.StartsWith("odata.maxpagesize="))
        page = page > 0 ? Math.Min(page, int.Parse(prefer.Substring(18))) : int.Parse(prefer.Substring(18));
      int take = Math.Min(top, page > 0 ? page : int.MaxValue);
      List<Dictionary<string, object>> slice = all.Skip(skip).Take(take).ToList();
      string[] select = options.ContainsKey("$select") ? options["$select"].Split(',').Select(s => s.Trim()).ToArray() : null;
      if (select != null)
        foreach (string s in select)
          if (set.Properties.All(p => p.Key != s))
            throw new StubError(400, "Unknown property " + s + " in $select.");
      Dictionary<string, object> doc = new Dictionary<string, object>();
      doc["@odata.context"] = Url + "$metadata#" + set.Name;
      if (options.ContainsKey("$count") && options["$count"] == "true")
        doc["@odata.count"] = all.Count;
      doc["value"] = slice.Select(r => Entity(set, r, select)).ToArray();
      int remaining = Math.Min(top, all.Count - skip) - slice.Count;
      if (remaining > 0 && slice.Count == take && take < top) {
        List<string> next = new List<string>();
        foreach (KeyValuePair<string, string> kv in options)
          if (kv.Key != "$skip" && kv.Key != "$top")
            next.Add(kv.Key + "=" + Uri.EscapeDataString(kv.Value));
        if (top != int.MaxValue)
          next.Add("$top=" + (top - slice.Count));
        next.Add("$skip=" + (skip + slice.Count));
        doc["@odata.nextLink"] = Url + set.Name + "?" + string.Join("&", next);
      }
      return Json(doc);
    }

    private Reply Ref(string method, EntitySet set, Dictionary<string, object> entity, string nav, Dictionary<string, string> options, string body) {
      KeyValuePair<string, bool> target;
      if (!set.Navigations.TryGetValue(nav, out target))
        throw new StubError(404, "No navigation property " + nav + ".");
      string linkKey = set.Name + "(" + entity[set.Key] + ")/" + nav;
      List<string> links;
      if (!Links.TryGetValue(linkKey, out links))
        Links[linkKey] = links = new List<string>();
      switch (method) {
        case "GET":
          if (target.Value)
            return Json(new Dictionary<string, object> { { "value", links.Select(l => new Dictionary<string, object> { { "@odata.id", Url + l } }).ToArray() } });
          if (links.Count == 0)
            throw new StubError(204, "");
          return Json(new Dictionary<string, object> { { "@odata.id", Url + links[0] } });
        case "POST":
        case "PUT": {
          string id = (string)json.Deserialize<Dictionary<string, object>>(body)["@odata.id"];
          string relId = id.StartsWith(Url) ? id.Substring(Url.Length) : id;
          int p = relId.IndexOf('(');
          EntitySet targetSet = Sets[relId.Substring(0, p)];
          if (targetSet.Name != target.Key)
            throw new StubError(400, "The link target must be in " + target.Key + ".");
          Find(targetSet, relId.Substring(p + 1, relId.Length - p - 2));
          if (!target.Value)
            links.Clear();
          if (!links.Contains(relId))
            links.Add(relId);
          return new Reply { Status = 204 };
        }
        case "DELETE": {
          if (target.Value) {
            string id;
            if (!options.TryGetValue("$id", out id))
              throw new StubError(400, "$id is required.");
            string relId = id.StartsWith(Url) ? id.Substring(Url.Length) : id;
            if (!links.Remove(relId))
              throw new StubError(404, "No such link.");
          }
          else
            links.Clear();
          return new Reply { Status = 204 };
        }
      }
      throw new StubError(405, "Method not allowed.");
    }

    private Reply PeopleOlderThan(string args) {
      Dictionary<string, string> a = (args ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split('=')).ToDictionary(s => s[0].Trim(), s => s[1].Trim());
      if (!a.ContainsKey("Age"))
        throw new StubError(400, "Parameter Age is required.");
      int age = int.Parse(a["Age"], CultureInfo.InvariantCulture);
      EntitySet people = Sets["People"];
      return Json(new Dictionary<string, object> { { "value", people.Rows.Where(r => r["Age"] != null && Convert.ToInt32(r["Age"]) > age).Select(r => Entity(people, r, null)).ToArray() } });
    }

    private Reply AddYears(string body) {
      Dictionary<string, object> a = json.Deserialize<Dictionary<string, object>>(body);
      int years = Convert.ToInt32(a["Years"], CultureInfo.InvariantCulture);
      string city = a.ContainsKey("City") ? (string)a["City"] : null;
      int n = 0;
      foreach (Dictionary<string, object> r in Sets["People"].Rows)
        if (r["Age"] != null && (city == null || (string)r["City"] == city)) {
          r["Age"] = Convert.ToInt32(r["Age"]) + years;
          n++;
        }
      return Json(new Dictionary<string, object> { { "value", n } });
    }

    /// <summary>JSON batch: all requests in one atomicity group; a failure undoes them all.</summary>
    private Reply Batch(string body) {
      Dictionary<string, object> doc = json.Deserialize<Dictionary<string, object>>(body);
      ArrayList requests = (ArrayList)doc["requests"];
      string snapshot = json.Serialize(Sets.Values.ToDictionary(s => s.Name, s => s.Rows));
      Dictionary<string, int> nextKeys = Sets.Values.ToDictionary(s => s.Name, s => s.NextKey);
      List<object> responses = new List<object>();
      foreach (Dictionary<string, object> r in requests) {
        string url = (string)r["url"];
        string method = (string)r["method"];
        string innerBody = r.ContainsKey("body") ? json.Serialize(r["body"]) : null;
        Reply inner = Handle(method, "/odata/" + url, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "X-CSRF-Token", CsrfToken } }, innerBody);
        if (inner.Status >= 400) {
          // Rolling back restores only Rows and NextKey. Association links added or removed
          // earlier in the same batch are not undone, whereas an OData atomicity group undoes
          // every change it made.
          Dictionary<string, ArrayList> rows = json.Deserialize<Dictionary<string, ArrayList>>(snapshot);
          foreach (EntitySet s in Sets.Values) {
            s.Rows = rows[s.Name].Cast<Dictionary<string, object>>().ToList();
            s.NextKey = nextKeys[s.Name];
          }
          return Json(new Dictionary<string, object> { { "responses", new object[] { new Dictionary<string, object> { { "id", r["id"] }, { "status", inner.Status }, { "body", inner.Body } } } } });
        }
        responses.Add(new Dictionary<string, object> { { "id", r["id"] }, { "status", inner.Status }, { "body", string.IsNullOrEmpty(inner.Body) ? null : json.DeserializeObject(inner.Body) } });
      }
      return Json(new Dictionary<string, object> { { "responses", responses.ToArray() } });
    }

    private Reply Token(string body) {
      Dictionary<string, string> form = body.Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p.Length > 1 ? p[1] : ""));
      string id, secret, grant;
      form.TryGetValue("client_id", out id);
      form.TryGetValue("client_secret", out secret);
      form.TryGetValue("grant_type", out grant);
      if (id != ClientId || secret != ClientSecret)
        return new Reply { Status = 401, Body = json.Serialize(new Dictionary<string, object> { { "error", "invalid_client" } }) };
      if (grant == "refresh_token" && (IssuedRefreshToken == null || form["refresh_token"] != IssuedRefreshToken))
        return new Reply { Status = 400, Body = json.Serialize(new Dictionary<string, object> { { "error", "invalid_grant" } }) };
      IssuedAccessToken = "at-" + Guid.NewGuid().ToString("N");
      IssuedRefreshToken = "rt-" + Guid.NewGuid().ToString("N");
      return Json(new Dictionary<string, object> { { "access_token", IssuedAccessToken }, { "refresh_token", IssuedRefreshToken }, { "expires_in", 3600 }, { "token_type", "Bearer" } });
    }

    private string Metadata() {
      StringBuilder sb = new StringBuilder();
      sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?><edmx:Edmx Version=\"4.0\" xmlns:edmx=\"http://docs.oasis-open.org/odata/ns/edmx\"><edmx:DataServices>");
      sb.Append("<Schema Namespace=\"Stub\" xmlns=\"http://docs.oasis-open.org/odata/ns/edm\">");
      foreach (EntitySet s in Sets.Values) {
        sb.Append("<EntityType Name=\"" + s.Type.Substring(5) + "\"><Key><PropertyRef Name=\"" + s.Key + "\"/></Key>");
        foreach (KeyValuePair<string, string> p in s.Properties)
          sb.Append("<Property Name=\"" + p.Key + "\" Type=\"" + p.Value + "\"" + (p.Key == s.Key ? " Nullable=\"false\"" : "") + "/>");
        foreach (KeyValuePair<string, KeyValuePair<string, bool>> n in s.Navigations)
          sb.Append("<NavigationProperty Name=\"" + n.Key + "\" Type=\"" + (n.Value.Value ? "Collection(" + Sets[n.Value.Key].Type + ")" : Sets[n.Value.Key].Type) + "\"/>");
        sb.Append("</EntityType>");
      }
      sb.Append("<Function Name=\"PeopleOlderThan\"><Parameter Name=\"Age\" Type=\"Edm.Int32\" Nullable=\"false\"/><ReturnType Type=\"Collection(Stub.Person)\"/></Function>");
      sb.Append("<Action Name=\"AddYears\"><Parameter Name=\"Years\" Type=\"Edm.Int32\" Nullable=\"false\"/><Parameter Name=\"City\" Type=\"Edm.String\"/><ReturnType Type=\"Edm.Int32\"/></Action>");
      sb.Append("<EntityContainer Name=\"Container\">");
      foreach (EntitySet s in Sets.Values) {
        sb.Append("<EntitySet Name=\"" + s.Name + "\" EntityType=\"" + s.Type + "\">");
        foreach (KeyValuePair<string, KeyValuePair<string, bool>> n in s.Navigations)
          sb.Append("<NavigationPropertyBinding Path=\"" + n.Key + "\" Target=\"" + n.Value.Key + "\"/>");
        sb.Append("</EntitySet>");
      }
      sb.Append("<FunctionImport Name=\"PeopleOlderThan\" Function=\"Stub.PeopleOlderThan\" EntitySet=\"People\"/>");
      sb.Append("<ActionImport Name=\"AddYears\" Action=\"Stub.AddYears\"/>");
      sb.Append("</EntityContainer></Schema></edmx:DataServices></edmx:Edmx>");
      return sb.ToString();
    }

    /// <summary>Evaluates the $filter subset: eq ne gt ge lt le, and or not, (), contains/startswith/endswith, null, literals.</summary>
    private class FilterParser {
      private readonly List<string> tokens = new List<string>();
      private int pos;

      public FilterParser(string text) {
        int i = 0;
        while (i < text.Length) {
          char c = text[i];
          if (char.IsWhiteSpace(c)) { i++; continue; }
          int start = i;
          if (c == '\'') {
            i++;
            while (i < text.Length) { if (text[i] == '\'') { if (i + 1 < text.Length && text[i + 1] == '\'') { i += 2; continue; } i++; break; } i++; }
          }
          else if (c == '(' || c == ')' || c == ',') i++;
          else while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '(' && text[i] != ')' && text[i] != ',') i++;
          tokens.Add(text.Substring(start, i - start));
        }
      }

      private string Peek() { return pos < tokens.Count ? tokens[pos] : null; }
      private string Next() { if (pos >= tokens.Count) throw new StubError(400, "Bad $filter."); return tokens[pos++]; }
      private void Expect(string t) { if (Next() != t) throw new StubError(400, "Bad $filter: expected " + t + "."); }

      public Func<Dictionary<string, object>, object> Parse() {
        Func<Dictionary<string, object>, object> f = Or();
        if (Peek() != null) throw new StubError(400, "Bad $filter near " + Peek() + ".");
        return f;
      }

      private Func<Dictionary<string, object>, object> Or() {
        Func<Dictionary<string, object>, object> l = And();
        while (Peek() == "or") { Next(); Func<Dictionary<string, object>, object> a = l, b = And(); l = r => true.Equals(a(r)) || true.Equals(b(r)); }
        return l;
      }

      private Func<Dictionary<string, object>, object> And() {
        Func<Dictionary<string, object>, object> l = Cmp();
        while (Peek() == "and") { Next(); Func<Dictionary<string, object>, object> a = l, b = Cmp(); l = r => true.Equals(a(r)) && true.Equals(b(r)); }
        return l;
      }

      private Func<Dictionary<string, object>, object> Cmp() {
        Func<Dictionary<string, object>, object> l = Unary();
        string op = Peek();
        if (op == "eq" || op == "ne" || op == "gt" || op == "ge" || op == "lt" || op == "le") {
          Next();
          Func<Dictionary<string, object>, object> rhs = Unary();
          return r => {
            object a = l(r), b = rhs(r);
            if (op == "eq") return Compare(a, b) == 0 && (a == null) == (b == null);
            if (op == "ne") return !(Compare(a, b) == 0 && (a == null) == (b == null));
            if (a == null || b == null) return false;
            int c = Compare(a, b);
            return op == "gt" ? c > 0 : op == "ge" ? c >= 0 : op == "lt" ? c < 0 : c <= 0;
          };
        }
        return l;
      }

      private Func<Dictionary<string, object>, object> Unary() {
        string t = Next();
        if (t == "not") { Func<Dictionary<string, object>, object> inner = Unary(); return r => !true.Equals(inner(r)); }
        if (t == "(") { Func<Dictionary<string, object>, object> inner = Or(); Expect(")"); return inner; }
        if ((t == "contains" || t == "startswith" || t == "endswith") && Peek() == "(") {
          Next();
          Func<Dictionary<string, object>, object> a = Or(); Expect(","); Func<Dictionary<string, object>, object> b = Or(); Expect(")");
          return r => {
            string x = a(r) as string, y = b(r) as string;
            if (x == null || y == null) return false;
            return t == "contains" ? x.Contains(y) : t == "startswith" ? x.StartsWith(y, StringComparison.Ordinal) : x.EndsWith(y, StringComparison.Ordinal);
          };
        }
        if (t.StartsWith("'")) { string s = t.Substring(1, t.Length - 2).Replace("''", "'"); return r => s; }
        if (t == "null") return r => null;
        if (t == "true") return r => true;
        if (t == "false") return r => false;
        decimal d;
        if (decimal.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return r => d;
        DateTime dt;
        if (DateTime.TryParse(t, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dt)) return r => dt.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        string col = t;
        return r => { if (!r.ContainsKey(col)) throw new StubError(400, "Unknown property " + col + " in $filter."); return r[col]; };
      }

      public static int Compare(object a, object b) {
        if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
        if (a is string || b is string) return string.CompareOrdinal(a.ToString(), b.ToString());
        if (a is bool || b is bool) return Convert.ToBoolean(a).CompareTo(Convert.ToBoolean(b));
        return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(b, CultureInfo.InvariantCulture));
      }
    }
  }
}
