// Stand-in for an Azure DevOps Server (on-premise), the far end of part 003_DevOpsConnector,
// reached through the part's on-premise URL setting (AzureDevOpsEdition=AzureDevOps OnPremise,
// URL=<this server's Url>) with Basic authentication and a personal access token. A small
// HttpListener on 127.0.0.1 (free port chosen at run time) that keeps its records in memory and
// answers the REST calls the part makes:
//   {org}/_apis/projects (list with $top/$skip or top/skip and the x-ms-continuationtoken header,
//   get, properties read and JSON-Patch update), {org}/{project}/_apis/git/repositories, and any
//   other _apis collection as a generic store (list with paging, ?ids= and any other parameter as a
//   filter on the field it names; 404 for a collection it does not hold), get, POST create with a
//   JSON or JSON-Patch body, PATCH update, DELETE); files registered with AddFile (build logs,
//   build report, release logs, test and pull-request attachments) for download;
//   saved work-item queries ({project}/_apis/wit/queries and wiql/{id}, run over the stored work items);
//   work items created at {project}/_apis/wit/workitems/$Type and changed only by a JSON-Patch
//   array (anything else is refused with 400);
//   {org}/_apis/wit/workitems?ids= over the work items of every project; a backlog's work items
//   ({project}/{team}/_apis/work/backlogs/{id}/workItems) listed under "workItems";
//   {org}/{project}/_odata/v1.0: $metadata, entity sets with $filter (eq ne gt ge lt le, and),
//   $select, $orderby, $top, $skip, $count and next-link paging, and multipart $batch (POST,
//   PATCH, PUT, DELETE, change sets); an OAuth token endpoint ({tenant}/oauth2/token and
//   .../oauth2/v2.0/token: client_credentials, authorization_code, refresh_token).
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

namespace Stubs.DevOps {
  public sealed class DevOpsServer : IDisposable {
    /// <summary>An Analytics (OData) entity set: its entity type, key, typed properties and rows.</summary>
    public class EntitySet {
      public string Name, Type, Key;
      public List<KeyValuePair<string, string>> Properties = new List<KeyValuePair<string, string>>();
      public List<Dictionary<string, object>> Rows = new List<Dictionary<string, object>>();
      public int NextKey = 1;
    }

    private class StoredFile {
      public byte[] Content;
      public string ContentType;
      public string FileName;
    }

    private readonly HttpListener listener = new HttpListener();
    private readonly Thread thread;
    private readonly JavaScriptSerializer json = new JavaScriptSerializer();
    private readonly object gate = new object();
    private readonly Dictionary<string, List<Dictionary<string, object>>> collections = new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, StoredFile> files = new Dictionary<string, StoredFile>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, Dictionary<string, object>> projectProperties = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);
    private int nextNumericId = 1;

    /// <summary>The Analytics entity sets, by name.</summary>
    public readonly Dictionary<string, EntitySet> Sets = new Dictionary<string, EntitySet>(StringComparer.OrdinalIgnoreCase);
    /// <summary>Every request line received ("GET /org/_apis/projects?..."), in order.</summary>
    public readonly List<string> Requests = new List<string>();
    public readonly string Url;
    public readonly int Port;
    public readonly string Organization;
    /// <summary>The personal access token Basic authentication must carry.</summary>
    public string PersonalAccessToken = "pat-" + Guid.NewGuid().ToString("N");
    public string ClientId = "client", ClientSecret = "secret";
    /// <summary>When above 0, OData entity-set reads return at most this many rows and a next link.</summary>
    public int MaxPageSize = 0;
    public readonly List<string> IssuedAccessTokens = new List<string>();
    public readonly List<string> IssuedRefreshTokens = new List<string>();
    private readonly HashSet<string> issuedCodes = new HashSet<string>();

    /// <summary>What a user's sign-in at the authorize address gives the callback: a code for one token request.</summary>
    public string IssueAuthorizationCode() {
      string code = "code-" + Guid.NewGuid().ToString("N");
      lock (gate) issuedCodes.Add(code);
      return code;
    }

    public DevOpsServer(string organization, int port = 0) {
      Organization = organization;
      TcpListener probe = new TcpListener(IPAddress.Loopback, port);
      probe.Start();
      Port = ((IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      Url = "http://127.0.0.1:" + Port;
      listener.Prefixes.Add(Url + "/");
      listener.Start();
      thread = new Thread(Serve) { IsBackground = true };
      thread.Start();
    }

    public void Dispose() {
      try { listener.Stop(); listener.Close(); } catch (Exception) { }
    }

    // ---- seeding -------------------------------------------------------------------------

    /// <summary>Adds a project to {org}/_apis/projects, with its (empty) list of teams, and returns its id.</summary>
    public string AddProject(string name, string description) {
      string id = Guid.NewGuid().ToString();
      Dictionary<string, object> project = new Dictionary<string, object> {
        { "id", id }, { "name", name }, { "description", description }, { "state", "wellFormed" },
        { "revision", 1 }, { "visibility", "private" }, { "url", Url + "/" + Organization + "/_apis/projects/" + id },
        { "lastUpdateTime", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) }
      };
      Add("/" + Organization + "/_apis/projects", project);
      Records("/" + Organization + "/_apis/projects/" + id + "/teams");
      return id;
    }

    /// <summary>A saved work-item query: its columns (field reference names) and the field value its rows match.</summary>
    private sealed class SavedQuery {
      public string Id, Project, Name, Field, Value;
      public string[] Columns;
    }
    private readonly List<SavedQuery> queries = new List<SavedQuery>();

    /// <summary>
    /// Saves a flat work-item query in the project's "Shared Queries" folder: it lists the columns
    /// (field reference names such as "System.Id", "System.Title") and matches the work items of
    /// {org}/{project}/_apis/wit/workitems whose fields[field] equals value. Returns its id.
    /// </summary>
    public string AddQuery(string project, string name, string[] columns, string field, string value) {
      SavedQuery saved = new SavedQuery { Id = Guid.NewGuid().ToString(), Project = project, Name = name, Columns = columns, Field = field, Value = value };
      lock (gate) { queries.Add(saved); }
      return saved.Id;
    }

    /// <summary>Adds a Git repository to a project and returns its id.</summary>
    public string AddRepository(string project, string name) {
      string id = Guid.NewGuid().ToString();
      Add("/" + Organization + "/" + project + "/_apis/git/repositories", new Dictionary<string, object> {
        { "id", id }, { "name", name }, { "defaultBranch", "refs/heads/main" }, { "size", 0 },
        { "url", Url + "/" + Organization + "/" + project + "/_apis/git/repositories/" + id }
      });
      return id;
    }

    /// <summary>
    /// Adds a record to the collection at path (as the part calls it, without the query), e.g.
    /// "/org/proj/_apis/build/builds". A record without "id" gets the next number.
    /// </summary>
    public Dictionary<string, object> Add(string path, Dictionary<string, object> record) {
      lock (gate) {
        if (!record.ContainsKey("id")) record["id"] = nextNumericId++;
        Collection(path).Add(record);
        return record;
      }
    }

    /// <summary>The records of the collection at path (live list).</summary>
    public List<Dictionary<string, object>> Records(string path) {
      lock (gate) { return Collection(path); }
    }

    /// <summary>Registers a file that GET path downloads (sent as an attachment named fileName when one is given).</summary>
    public void AddFile(string path, byte[] content, string contentType, string fileName = null) {
      lock (gate) { files[TrimPath(path)] = new StoredFile { Content = content, ContentType = contentType, FileName = fileName }; }
    }

    public Dictionary<string, object> ProjectProperties(string projectId) {
      lock (gate) {
        Dictionary<string, object> props;
        if (!projectProperties.TryGetValue(projectId, out props)) projectProperties[projectId] = props = new Dictionary<string, object>();
        return props;
      }
    }

    /// <summary>An entity set (WorkItems) of an entity type (WorkItem), its key and its properties as name, Edm type pairs.</summary>
    public EntitySet AddEntitySet(string name, string entityType, string key, params string[] propertiesAndTypes) {
      EntitySet set = new EntitySet { Name = name, Type = entityType, Key = key };
      for (int i = 0; i + 1 < propertiesAndTypes.Length; i += 2) {
        set.Properties.Add(new KeyValuePair<string, string>(propertiesAndTypes[i], propertiesAndTypes[i + 1]));
      }
      lock (gate) { Sets[name] = set; }
      return set;
    }

    // ---- serving -------------------------------------------------------------------------

    private void Serve() {
      while (listener.IsListening) {
        HttpListenerContext ctx;
        try { ctx = listener.GetContext(); } catch (Exception) { return; }
        try {
          Handle(ctx);
        } catch (Exception ex) {
          try { Reply(ctx.Response, 500, "application/json", Encoding.UTF8.GetBytes(json.Serialize(new Dictionary<string, object> { { "message", ex.Message } }))); } catch (Exception) { }
        }
      }
    }

    private void Handle(HttpListenerContext ctx) {
      HttpListenerRequest req = ctx.Request;
      string path = TrimPath(Uri.UnescapeDataString(req.Url.AbsolutePath));
      string body;
      using (StreamReader reader = new StreamReader(req.InputStream, Encoding.UTF8)) { body = reader.ReadToEnd(); }
      lock (gate) { Requests.Add(req.HttpMethod + " " + req.Url.PathAndQuery); }
      Dictionary<string, string> query = ParseQuery(req.Url.Query);

      if (path.EndsWith("/oauth2/token", StringComparison.OrdinalIgnoreCase) || path.EndsWith("/oauth2/v2.0/token", StringComparison.OrdinalIgnoreCase)) {
        Token(ctx.Response, ParseQuery("?" + body));
        return;
      }
      if (!Authorized(req.Headers["Authorization"])) {
        ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"stand-in\"");
        ReplyJson(ctx.Response, 401, new Dictionary<string, object> { { "message", "TF400813: The user is not authorized to access this resource." } });
        return;
      }
      int odata = path.IndexOf("/_odata/", StringComparison.OrdinalIgnoreCase);
      if (odata >= 0) {
        string rest = path.Substring(odata + "/_odata/".Length);
        int slash = rest.IndexOf('/');
        string basePath = path.Substring(0, odata) + "/_odata/" + (slash < 0 ? rest : rest.Substring(0, slash));
        OData(ctx, basePath, slash < 0 ? "" : rest.Substring(slash + 1), query, body);
        return;
      }
      lock (gate) {
        StoredFile file;
        if (req.HttpMethod == "GET" && files.TryGetValue(path, out file)) {
          if (file.FileName != null) ctx.Response.AddHeader("Content-Disposition", "attachment; filename=" + file.FileName);
          Reply(ctx.Response, 200, file.ContentType, file.Content);
          return;
        }
      }
      int propertiesAt = path.IndexOf("/_apis/projects/", StringComparison.OrdinalIgnoreCase);
      if (propertiesAt >= 0 && path.EndsWith("/properties", StringComparison.OrdinalIgnoreCase)) {
        string projectId = path.Substring(propertiesAt + "/_apis/projects/".Length);
        projectId = projectId.Substring(0, projectId.IndexOf('/'));
        Properties(ctx.Response, req.HttpMethod, projectId, body);
        return;
      }
      if (req.HttpMethod == "GET" && Queries(ctx.Response, path)) {
        return;
      }
      if (path.IndexOf("/_apis/", StringComparison.OrdinalIgnoreCase) < 0) {
        ReplyJson(ctx.Response, 404, new Dictionary<string, object> { { "message", "Not found: " + path } });
        return;
      }
      Rest(ctx.Response, req.HttpMethod, path, query, body);
    }

    private bool Authorized(string header) {
      if (string.IsNullOrEmpty(header)) return false;
      if (header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) {
        string decoded;
        try { decoded = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())); } catch (FormatException) { return false; }
        int colon = decoded.IndexOf(':');
        return colon >= 0 && decoded.Substring(colon + 1) == PersonalAccessToken;
      }
      if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) {
        lock (gate) { return IssuedAccessTokens.Contains(header.Substring(7).Trim()); }
      }
      return false;
    }

    // ---- saved queries: {org}/{project}/_apis/wit/queries (the folder tree, $depth 2) and
    // {org}/{project}/_apis/wit/wiql/{id} (runs the query: its columns and matching work items)

    private bool Queries(HttpListenerResponse resp, string path) {
      string prefix = "/" + Organization + "/";
      if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return false;
      string[] parts = path.Substring(prefix.Length).Split('/');
      if (parts.Length == 4 && parts[1] == "_apis" && parts[2] == "wit" && parts[3] == "queries") {
        List<object> children = new List<object>();
        lock (gate) {
          foreach (SavedQuery q in queries.Where(q => q.Project == parts[0])) {
            string wiql = Url + prefix + q.Project + "/_apis/wit/wiql/" + q.Id;
            children.Add(new Dictionary<string, object> { { "id", q.Id }, { "name", q.Name }, { "isFolder", false }, { "hasChildren", false },
              { "_links", new Dictionary<string, object> { { "wiql", new Dictionary<string, object> { { "href", wiql } } } } } });
          }
        }
        Dictionary<string, object> folder = new Dictionary<string, object> { { "id", "shared-" + parts[0] }, { "name", "Shared Queries" },
          { "isFolder", true }, { "hasChildren", children.Count > 0 }, { "children", children.ToArray() } };
        ReplyJson(resp, 200, new Dictionary<string, object> { { "count", 1 }, { "value", new object[] { folder } } });
        return true;
      }
      if (parts.Length == 5 && parts[1] == "_apis" && parts[2] == "wit" && parts[3] == "wiql") {
        SavedQuery q;
        List<object> items = new List<object>();
        lock (gate) {
          q = queries.FirstOrDefault(x => x.Project == parts[0] && x.Id == parts[4]);
          if (q == null) return false;
          foreach (Dictionary<string, object> item in Collection(prefix + q.Project + "/_apis/wit/workitems")) {
            Dictionary<string, object> fields = item.ContainsKey("fields") ? item["fields"] as Dictionary<string, object> : null;
            object actual = fields != null && fields.ContainsKey(q.Field) ? fields[q.Field] : null;
            if (string.Equals(Convert.ToString(actual, CultureInfo.InvariantCulture), q.Value, StringComparison.OrdinalIgnoreCase)) {
              items.Add(new Dictionary<string, object> { { "id", item["id"] }, { "url", Url + prefix + "_apis/wit/workItems/" + item["id"] } });
            }
          }
        }
        object[] columns = q.Columns.Select(c => (object)new Dictionary<string, object> { { "referenceName", c }, { "name", c.Substring(c.LastIndexOf('.') + 1) },
          { "url", Url + prefix + "_apis/wit/fields/" + c } }).ToArray();
        ReplyJson(resp, 200, new Dictionary<string, object> { { "queryType", "flat" }, { "columns", columns }, { "workItems", items.ToArray() } });
        return true;
      }
      return false;
    }

    // ---- REST ----------------------------------------------------------------------------

    private void Rest(HttpListenerResponse resp, string method, string path, Dictionary<string, string> query, string body) {
      lock (gate) {
        // path names an item when its parent collection holds a record with that id.
        int last = path.LastIndexOf('/');
        string parent = path.Substring(0, last);
        string id = path.Substring(last + 1);
        Dictionary<string, object> item = null;
        List<Dictionary<string, object>> parentRows;
        if (collections.TryGetValue(parent, out parentRows)) item = parentRows.FirstOrDefault(r => IdOf(r) == id);

        if (item != null) {
          switch (method) {
            case "GET": ReplyJson(resp, 200, item); return;
            case "PATCH":
            case "PUT":
              // Work items change only through a JSON-Patch array, as the service takes them.
              if (parent.EndsWith("/_apis/wit/workitems", StringComparison.OrdinalIgnoreCase) && !(Deserialize(body) is object[])) { PatchRequired(resp); return; }
              Apply(item, Deserialize(body)); ReplyJson(resp, 200, item); return;
            case "DELETE": parentRows.Remove(item); Reply(resp, 204, null, null); return;
          }
          ReplyJson(resp, 405, new Dictionary<string, object> { { "message", method + " not allowed" } });
          return;
        }

        switch (method) {
          case "GET": {
            List<Dictionary<string, object>> rows;
            // {org}/_apis/wit/workitems reads the work items of every project.
            if (string.Equals(path, "/" + Organization + "/_apis/wit/workitems", StringComparison.OrdinalIgnoreCase)) {
              rows = collections.Where(c => c.Key.EndsWith("/_apis/wit/workitems", StringComparison.OrdinalIgnoreCase)).SelectMany(c => c.Value).ToList();
            } else if (!collections.TryGetValue(path, out rows)) {
              ReplyJson(resp, 404, new Dictionary<string, object> { { "message", "No resource at " + path } });
              return;
            }
            IEnumerable<Dictionary<string, object>> selected = rows;
            string ids;
            if (query.TryGetValue("ids", out ids)) {
              HashSet<string> wanted = new HashSet<string>(ids.Split(',').Select(s => s.Trim()));
              // Unknown ids are dropped silently in this stub. Azure DevOps answers 404 unless
              // errorPolicy=omit is given, and here errorPolicy itself would become a field
              // filter.
              selected = rows.Where(r => wanted.Contains(IdOf(r)));
            }
            // Any other parameter is a filter on the field its last part names (searchCriteria.status: status).
            foreach (KeyValuePair<string, string> filter in query.Where(q => !NotFilters.Contains(q.Key))) {
              string field = filter.Key.Substring(filter.Key.LastIndexOf('.') + 1);
              selected = selected.Where(r => string.Equals(Convert.ToString(Value(r, field), CultureInfo.InvariantCulture), filter.Value, StringComparison.OrdinalIgnoreCase));
            }
            List<Dictionary<string, object>> all = selected.ToList();
            int skip = Int(query, "$skip", Int(query, "skip", Int(query, "continuationToken", 0)));
            int top = Int(query, "$top", Int(query, "top", -1));
            List<Dictionary<string, object>> page = all.Skip(skip).Take(top < 0 ? int.MaxValue : top).ToList();
            if (top >= 0 && skip + page.Count < all.Count) {
              resp.AddHeader("x-ms-continuationtoken", (skip + page.Count).ToString(CultureInfo.InvariantCulture));
            }
            // A backlog's work items ({project}/{team}/_apis/work/backlogs/{id}/workItems) come as "workItems".
            bool backlogItems = path.IndexOf("/_apis/work/backlogs/", StringComparison.OrdinalIgnoreCase) >= 0 && path.EndsWith("/workItems", StringComparison.OrdinalIgnoreCase);
            ReplyJson(resp, 200, new Dictionary<string, object> { { "count", page.Count }, { backlogItems ? "workItems" : "value", page } });
            return;
          }
          case "POST": {
            // Work items are created at _apis/wit/workitems/$Type and kept in _apis/wit/workitems.
            string target = path;
            Dictionary<string, object> created = new Dictionary<string, object>();
            if (id.StartsWith("$")) {
              if (!(Deserialize(body) is object[])) { PatchRequired(resp); return; }
              target = parent;
              created["fields"] = new Dictionary<string, object> { { "System.WorkItemType", id.Substring(1) } };
            }
            Apply(created, Deserialize(body));
            if (!created.ContainsKey("id")) created["id"] = nextNumericId++;
            Collection(target).Add(created);
            ReplyJson(resp, 200, created);
            return;
          }
        }
        ReplyJson(resp, 404, new Dictionary<string, object> { { "message", "No record at " + path } });
      }
    }

    private void PatchRequired(HttpListenerResponse resp) {
      ReplyJson(resp, 400, new Dictionary<string, object> { { "message", "A JSON Patch array is required." } });
    }

    private void Properties(HttpListenerResponse resp, string method, string projectId, string body) {
      Dictionary<string, object> props = ProjectProperties(projectId);
      lock (gate) {
        if (method == "PATCH") {
          object[] ops = Deserialize(body) as object[];
          if (ops == null) { ReplyJson(resp, 400, new Dictionary<string, object> { { "message", "A JSON Patch array is required." } }); return; }
          foreach (Dictionary<string, object> op in ops.OfType<Dictionary<string, object>>()) {
            string name = ((string)op["path"]).TrimStart('/');
            if (string.Equals((string)op["op"], "remove", StringComparison.OrdinalIgnoreCase)) props.Remove(name);
            else props[name] = op.ContainsKey("value") ? op["value"] : null;
          }
          Reply(resp, 204, null, null);
          return;
        }
        List<Dictionary<string, object>> list = props.Select(p => new Dictionary<string, object> { { "name", p.Key }, { "value", p.Value } }).ToList();
        ReplyJson(resp, 200, new Dictionary<string, object> { { "count", list.Count }, { "value", list } });
      }
    }

    /// <summary>
    /// Merges a JSON object into the record, or applies a JSON-Patch array ("/fields/System.Title"
    /// sets fields["System.Title"]).
    /// </summary>
    private static void Apply(Dictionary<string, object> record, object change) {
      Dictionary<string, object> obj = change as Dictionary<string, object>;
      if (obj != null) {
        foreach (KeyValuePair<string, object> pair in obj) record[pair.Key] = pair.Value;
        return;
      }
      object[] ops = change as object[];
      if (ops == null) return;
      foreach (Dictionary<string, object> op in ops.OfType<Dictionary<string, object>>()) {
        string[] parts = ((string)op["path"]).TrimStart('/').Split('/');
        Dictionary<string, object> target = record;
        for (int i = 0; i < parts.Length - 1; i++) {
          object next;
          if (!target.TryGetValue(parts[i], out next) || !(next is Dictionary<string, object>)) target[parts[i]] = next = new Dictionary<string, object>();
          target = (Dictionary<string, object>)next;
        }
        string name = parts[parts.Length - 1];
        if (string.Equals((string)op["op"], "remove", StringComparison.OrdinalIgnoreCase)) target.Remove(name);
        else target[name] = op.ContainsKey("value") ? op["value"] : null;
      }
    }

    // ---- token ---------------------------------------------------------------------------

    private void Token(HttpListenerResponse resp, Dictionary<string, string> form) {
      string grant;
      form.TryGetValue("grant_type", out grant);
      lock (gate) {
        bool ok;
        switch (grant) {
          // Any client_assertion is accepted here without checking its signature or claims; the
          // Microsoft identity platform validates it.
          case "client_credentials": ok = Get(form, "client_id") == ClientId && (Get(form, "client_secret") == ClientSecret || Get(form, "client_assertion") != null); break;
          case "authorization_code": ok = Get(form, "client_id") == ClientId && Get(form, "client_secret") == ClientSecret && issuedCodes.Remove(Get(form, "code") ?? ""); break;
          case "refresh_token": ok = IssuedRefreshTokens.Contains(Get(form, "refresh_token") ?? ""); break;
          default: ok = false; break;
        }
        if (!ok) {
          ReplyJson(resp, 400, new Dictionary<string, object> { { "error", "invalid_grant" }, { "error_description", "The grant is not valid." } });
          return;
        }
        string access = "at-" + Guid.NewGuid().ToString("N"), refresh = "rt-" + Guid.NewGuid().ToString("N");
        // Tokens issued here never lapse, although expires_in says 3600 seconds; the service's
        // access tokens stop working after that time.
        IssuedAccessTokens.Add(access);
        IssuedRefreshTokens.Add(refresh);
        ReplyJson(resp, 200, new Dictionary<string, object> {
          { "access_token", access }, { "refresh_token", refresh }, { "token_type", "Bearer" }, { "expires_in", "3600" }
        });
      }
    }

    // ---- OData ---------------------------------------------------------------------------

    private void OData(HttpListenerContext ctx, string basePath, string resource, Dictionary<string, string> query, string body) {
      HttpListenerResponse resp = ctx.Response;
      if (resource == "$metadata") {
        Reply(resp, 200, "application/xml", Encoding.UTF8.GetBytes(Metadata()));
        return;
      }
      if (resource == "$batch") {
        Batch(ctx, body);
        return;
      }
      string setName = resource, key = null;
      int paren = resource.IndexOf('(');
      if (paren > 0 && resource.EndsWith(")")) {
        setName = resource.Substring(0, paren);
        key = resource.Substring(paren + 1, resource.Length - paren - 2).Trim('\'');
      }
      EntitySet set;
      lock (gate) {
        if (!Sets.TryGetValue(setName, out set)) {
          ReplyJson(resp, 404, new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", "Resource not found for the segment '" + setName + "'." } } } });
          return;
        }
        int status;
        object result = Entity(ctx.Request.HttpMethod, set, key, body, out status);
        if (ctx.Request.HttpMethod != "GET" || key != null) {
          if (result == null) Reply(resp, status, null, null); else ReplyJson(resp, status, result);
          return;
        }
        IEnumerable<Dictionary<string, object>> rows = set.Rows;
        string filter;
        if (query.TryGetValue("$filter", out filter)) rows = rows.Where(r => Matches(r, filter));
        string order;
        if (query.TryGetValue("$orderby", out order)) {
          IOrderedEnumerable<Dictionary<string, object>> sorted = null;
          foreach (string sortKey in order.Split(',')) {
            string[] parts = sortKey.Trim().Split(' ');
            bool desc = parts.Length > 1 && parts[1] == "desc";
            Func<Dictionary<string, object>, object> by = r => Value(r, parts[0]);
            sorted = sorted == null ? (desc ? rows.OrderByDescending(by, Comparer<object>.Default) : rows.OrderBy(by, Comparer<object>.Default))
              : (desc ? sorted.ThenByDescending(by, Comparer<object>.Default) : sorted.ThenBy(by, Comparer<object>.Default));
          }
          rows = sorted;
        }
        List<Dictionary<string, object>> all = rows.ToList();
        int skip = Int(query, "$skip", 0);
        int top = Int(query, "$top", -1);
        int take = top < 0 ? int.MaxValue : top;
        if (MaxPageSize > 0 && MaxPageSize < take) take = MaxPageSize;
        List<Dictionary<string, object>> page = all.Skip(skip).Take(take).ToList();
        string select;
        if (query.TryGetValue("$select", out select)) {
          string[] names = select.Split(',');
          page = page.Select(r => r.Where(p => names.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value)).ToList();
        }
        Dictionary<string, object> reply = new Dictionary<string, object> { { "@odata.context", Url + basePath + "/$metadata#" + set.Name } };
        string count;
        if (query.TryGetValue("$count", out count) && count == "true") reply["@odata.count"] = all.Count;
        reply["value"] = page;
        int consumed = skip + page.Count;
        if (consumed < all.Count && (top < 0 || consumed < skip + top)) {
          StringBuilder next = new StringBuilder(Url + basePath + "/" + set.Name + "?$skip=" + consumed);
          if (top >= 0) next.Append("&$top=" + (skip + top - consumed));
          foreach (string name in new[] { "$filter", "$select", "$orderby" }) {
            string value;
            if (query.TryGetValue(name, out value)) next.Append("&" + name + "=" + Uri.EscapeDataString(value));
          }
          reply["@odata.nextLink"] = next.ToString();
        }
        ReplyJson(resp, 200, reply);
      }
    }

    /// <summary>One entity request on a set; the reply object (null for none) and status.</summary>
    private object Entity(string method, EntitySet set, string key, string body, out int status) {
      Dictionary<string, object> row = key == null ? null : set.Rows.FirstOrDefault(r => Convert.ToString(r[set.Key], CultureInfo.InvariantCulture) == key);
      switch (method) {
        case "GET":
          if (key == null) { status = 200; return null; }
          status = row == null ? 404 : 200;
          return row;
        // Azure DevOps Analytics OData is read-only; this stub also takes POST, PATCH, MERGE, PUT,
        // DELETE and write batches.
        case "POST": {
          Dictionary<string, object> created = (Dictionary<string, object>)Deserialize(body) ?? new Dictionary<string, object>();
          if (!created.ContainsKey(set.Key)) created[set.Key] = set.NextKey++;
          set.Rows.Add(created);
          status = 201;
          return created;
        }
        case "PATCH":
        case "MERGE":
        case "PUT":
          if (row == null) { status = 404; return null; }
          if (method == "PUT") { object k = row[set.Key]; row.Clear(); row[set.Key] = k; }
          foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)Deserialize(body)) row[pair.Key] = pair.Value;
          status = 204;
          return null;
        case "DELETE":
          if (row == null) { status = 404; return null; }
          set.Rows.Remove(row);
          status = 204;
          return null;
      }
      status = 405;
      return null;
    }

    private string Metadata() {
      StringBuilder xml = new StringBuilder();
      xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?><edmx:Edmx Version=\"4.0\" xmlns:edmx=\"http://docs.oasis-open.org/odata/ns/edmx\"><edmx:DataServices>");
      xml.Append("<Schema Namespace=\"Microsoft.VisualStudio.Services.Analytics.Model\" xmlns=\"http://docs.oasis-open.org/odata/ns/edm\">");
      lock (gate) {
        foreach (EntitySet set in Sets.Values) {
          xml.Append("<EntityType Name=\"" + set.Type + "\"><Key><PropertyRef Name=\"" + set.Key + "\"/></Key>");
          foreach (KeyValuePair<string, string> p in set.Properties) xml.Append("<Property Name=\"" + p.Key + "\" Type=\"" + p.Value + "\"/>");
          xml.Append("</EntityType>");
        }
        xml.Append("<EntityContainer Name=\"Container\">");
        foreach (EntitySet set in Sets.Values) xml.Append("<EntitySet Name=\"" + set.Name + "\" EntityType=\"Microsoft.VisualStudio.Services.Analytics.Model." + set.Type + "\"/>");
      }
      xml.Append("</EntityContainer></Schema></edmx:DataServices></edmx:Edmx>");
      return xml.ToString();
    }

    /// <summary>
    /// A multipart/mixed $batch: each part (or each part of a change set) is an HTTP request on an
    /// entity set; the reply carries one HTTP response per request, in order.
    /// </summary>
    private void Batch(HttpListenerContext ctx, string body) {
      string boundary = Boundary(ctx.Request.ContentType);
      List<string> responses = new List<string>();
      lock (gate) {
        foreach (string part in Parts(body, boundary)) {
          int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
          string headers = split < 0 ? part : part.Substring(0, split);
          string content = split < 0 ? "" : part.Substring(split + 4);
          string inner = Boundary(headers);
          if (inner != null) {
            foreach (string change in Parts(content, inner)) responses.Add(BatchRequest(change));
          } else {
            responses.Add(BatchRequest(part));
          }
        }
      }
      string replyBoundary = "batchresponse_" + Guid.NewGuid().ToString("N");
      StringBuilder reply = new StringBuilder();
      foreach (string r in responses) {
        reply.Append("--" + replyBoundary + "\r\nContent-Type: application/http\r\nContent-Transfer-Encoding: binary\r\n\r\n" + r + "\r\n");
      }
      reply.Append("--" + replyBoundary + "--\r\n");
      Reply(ctx.Response, 200, "multipart/mixed; boundary=" + replyBoundary, Encoding.UTF8.GetBytes(reply.ToString()));
    }

    private string BatchRequest(string part) {
      // skip the part's MIME headers up to the request line
      string[] lines = part.Replace("\r\n", "\n").Split('\n');
      int i = 0;
      while (i < lines.Length && !System.Text.RegularExpressions.Regex.IsMatch(lines[i], "^(GET|POST|PATCH|PUT|MERGE|DELETE) ")) i++;
      if (i >= lines.Length) return "HTTP/1.1 400 Bad Request\r\n\r\n";
      string[] requestLine = lines[i].Split(' ');
      string method = requestLine[0];
      string url = requestLine[1];
      int bodyStart = Array.IndexOf(lines, "", i);
      string body = bodyStart < 0 ? "" : string.Join("\n", lines.Skip(bodyStart + 1)).Trim();
      string resource = url;
      int odata = resource.IndexOf("/_odata/", StringComparison.OrdinalIgnoreCase);
      if (odata >= 0) {
        resource = resource.Substring(odata + "/_odata/".Length);
        resource = resource.Substring(resource.IndexOf('/') + 1);
      }
      resource = resource.Split('?')[0].TrimStart('/');
      string setName = resource, key = null;
      int paren = resource.IndexOf('(');
      if (paren > 0 && resource.EndsWith(")")) {
        setName = resource.Substring(0, paren);
        key = resource.Substring(paren + 1, resource.Length - paren - 2).Trim('\'');
      }
      EntitySet set;
      if (!Sets.TryGetValue(setName, out set)) return "HTTP/1.1 404 Not Found\r\n\r\n";
      int status;
      object result = Entity(method, set, key, body, out status);
      string text = status + " " + (status < 300 ? "OK" : "Error");
      return result == null ? "HTTP/1.1 " + text + "\r\n\r\n" : "HTTP/1.1 " + text + "\r\nContent-Type: application/json\r\n\r\n" + json.Serialize(result);
    }

    private static string Boundary(string contentType) {
      if (contentType == null) return null;
      int at = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
      if (at < 0) return null;
      string value = contentType.Substring(at + 9);
      int end = value.IndexOfAny(new[] { ';', '\r', '\n' });
      return (end < 0 ? value : value.Substring(0, end)).Trim().Trim('"');
    }

    private static IEnumerable<string> Parts(string body, string boundary) {
      string[] pieces = body.Split(new[] { "--" + boundary }, StringSplitOptions.None);
      for (int i = 1; i < pieces.Length; i++) {
        string piece = pieces[i];
        if (piece.StartsWith("--")) yield break;
        yield return piece.TrimStart('\r', '\n');
      }
    }

    /// <summary>Filters like "State eq 'Active' and Priority ge 2".</summary>
    private static bool Matches(Dictionary<string, object> row, string filter) {
      foreach (string clause in System.Text.RegularExpressions.Regex.Split(filter, " and ", System.Text.RegularExpressions.RegexOptions.IgnoreCase)) {
        System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(clause.Trim(), "^(\\w+) (eq|ne|gt|ge|lt|le) (.+)$");
        // A clause outside this grammar, such as or, not or a function call, only makes the row
        // fail here; the service answers such a $filter with 400.
        if (!m.Success) return false;
        object actual = Value(row, m.Groups[1].Value);
        string literal = m.Groups[3].Value.Trim();
        int cmp;
        if (literal == "null") {
          cmp = actual == null ? 0 : 1;
        } else if (literal.StartsWith("'")) {
          cmp = string.CompareOrdinal(Convert.ToString(actual, CultureInfo.InvariantCulture), literal.Trim('\'').Replace("''", "'"));
        } else {
          if (actual == null) return false;
          cmp = Convert.ToDecimal(actual, CultureInfo.InvariantCulture).CompareTo(decimal.Parse(literal, CultureInfo.InvariantCulture));
        }
        bool ok;
        switch (m.Groups[2].Value) {
          case "eq": ok = cmp == 0; break;
          case "ne": ok = cmp != 0; break;
          case "gt": ok = cmp > 0; break;
          case "ge": ok = cmp >= 0; break;
          case "lt": ok = cmp < 0; break;
          default: ok = cmp <= 0; break;
        }
        if (!ok) return false;
      }
      return true;
    }

    // ---- helpers -------------------------------------------------------------------------

    private List<Dictionary<string, object>> Collection(string path) {
      string key = TrimPath(path);
      List<Dictionary<string, object>> rows;
      if (!collections.TryGetValue(key, out rows)) collections[key] = rows = new List<Dictionary<string, object>>();
      return rows;
    }

    private static string TrimPath(string path) {
      return "/" + path.Trim('/');
    }

    private static string IdOf(Dictionary<string, object> row) {
      object id;
      return row.TryGetValue("id", out id) ? Convert.ToString(id, CultureInfo.InvariantCulture) : null;
    }

    private static object Value(Dictionary<string, object> row, string name) {
      object value;
      return row.TryGetValue(name, out value) ? value : null;
    }

    private object Deserialize(string body) {
      return string.IsNullOrWhiteSpace(body) ? null : json.DeserializeObject(body);
    }

    private static string Get(Dictionary<string, string> map, string name) {
      string value;
      return map.TryGetValue(name, out value) ? value : null;
    }

    private static readonly HashSet<string> NotFilters = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "api-version", "ids", "$top", "$skip", "top", "skip", "continuationToken" };

    private static int Int(Dictionary<string, string> query, string name, int fallback) {
      string value;
      int n;
      return query.TryGetValue(name, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : fallback;
    }

    private static Dictionary<string, string> ParseQuery(string query) {
      Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      if (string.IsNullOrEmpty(query)) return result;
      foreach (string pair in query.TrimStart('?').Split('&')) {
        if (pair.Length == 0) continue;
        int eq = pair.IndexOf('=');
        string name = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
        string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
        result[name] = value;
      }
      return result;
    }

    private void ReplyJson(HttpListenerResponse resp, int status, object body) {
      Reply(resp, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.Serialize(body)));
    }

    private static void Reply(HttpListenerResponse resp, int status, string contentType, byte[] content) {
      resp.StatusCode = status;
      if (contentType != null) resp.ContentType = contentType;
      if (content != null) {
        resp.ContentLength64 = content.Length;
        resp.OutputStream.Write(content, 0, content.Length);
      }
      resp.OutputStream.Close();
    }
  }
}
