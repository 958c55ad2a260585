// Stand-in for a Project Server site, the far end of part 007_cos210O (the Microsoft Project
// provider), reached through the provider's URL setting. A small HttpListener on 127.0.0.1 (free
// port chosen at run time) that keeps its records in memory and answers the calls the part makes:
// the sign-in address (_forms/default.aspx?wa=wsignin1.0, user and password as a form, answered
// with a FedAuth cookie); _vti_bin/client.svc (its bearer challenge names the realm); _api/contextinfo (the request digest); the service metadata
// (_api/$metadata and _api/ProjectData/$metadata, from Metadata and ReportingMetadata); the
// reporting service document (_api/ProjectData, its entity sets); _api/ProjectServer/<Set> and
// _api/ProjectData/<Set> with $select, $filter (eq, ne, gt, ge, lt, le, and, or), $orderby, $expand, $top
// and $skip; the entities below a parent (Projects(guid'id')/Tasks, by the child's ProjectId);
// one entity (<Set>(guid'id')); POST, PATCH/MERGE (If-Match against the entity's ETag)
// and DELETE; Projects(guid'id')/checkOut(), PATCH of .../Draft (the checked-out copy), POST to
// .../Draft/<Set> (a new entity below the checked-out project), PATCH and DELETE of
// .../Draft/<Set>(guid'id'),
// .../Draft/checkIn(force), .../Draft/publish(checkIn) (the draft becomes the published project),
// Stages/Add() and TimeSheetPeriods(guid'id')/createTimeSheet(), the period's timesheet
// (TimeSheetPeriods(guid'id')/TimeSheet: GET, PATCH) and its lines (.../TimeSheet/Lines), and the
// entities two levels down (Projects(guid'p')/Tasks(guid't')/Calendar by the task's CalendarId,
// .../Assignments by their TaskId). Every _api call needs the
// sign-in cookie or a bearer token; writes need the request digest.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;

namespace Stubs.Project {
  public sealed class ProjectServer : IDisposable {
    private readonly HttpListener listener = new HttpListener();
    private readonly Thread thread;
    private readonly JavaScriptSerializer json = new JavaScriptSerializer();
    private readonly object gate = new object();
    /// <summary>The records of each entity set, by set name ("Projects", "Stages", "ProjectData/Projects"...).</summary>
    public readonly Dictionary<string, List<Dictionary<string, object>>> Sets = new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
    /// <summary>Every request, as "METHOD /path?query".</summary>
    public readonly List<string> Requests = new List<string>();
    public readonly string Url;
    public string User = "admin@contoso.example", Password = "secret";
    public string AccessToken = "token-" + Guid.NewGuid().ToString("N");
    /// <summary>The site's realm and the principal of its service, as its bearer challenge names them.</summary>
    public readonly string Realm = Guid.NewGuid().ToString();
    public readonly string ResourcePrincipal = "00000003-0000-0ff1-ce00-000000000000";
    private readonly HashSet<string> tokens = new HashSet<string>();
    public readonly string Digest = "digest-" + Guid.NewGuid().ToString("N");
    private readonly HashSet<string> sessions = new HashSet<string>();
    /// <summary>The EDMX of _api/$metadata: the PS entity types and the SP container of entity sets.</summary>
    public string Metadata =
      "<?xml version=\"1.0\" encoding=\"utf-8\"?><edmx:Edmx Version=\"1.0\" xmlns:edmx=\"http://schemas.microsoft.com/ado/2007/06/edmx\"><edmx:DataServices>" +
      "<Schema Namespace=\"PS\" xmlns=\"http://schemas.microsoft.com/ado/2009/11/edm\">" +
      "<EntityType Name=\"DraftProject\"><Key><PropertyRef Name=\"Id\"/></Key><Property Name=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"Name\" Type=\"Edm.String\" MaxLength=\"255\"/><Property Name=\"IsCheckedOut\" Type=\"Edm.Boolean\"/><Property Name=\"StartDate\" Type=\"Edm.DateTime\"/></EntityType>" +
      "<EntityType Name=\"Stage\"><Key><PropertyRef Name=\"Id\"/></Key><Property Name=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"Name\" Type=\"Edm.String\"/><Property Name=\"Description\" Type=\"Edm.String\"/><Property Name=\"Behavior\" Type=\"Edm.Int32\"/><Property Name=\"CheckInRequired\" Type=\"Edm.Boolean\"/><Property Name=\"LinkedPhase\" Type=\"Edm.Guid\"/><Property Name=\"LinkedWorkflowStatusPage\" Type=\"Edm.Guid\"/><Property Name=\"LinkedProjectDetailPages\" Type=\"Edm.String\"/></EntityType>" +
      "<EntityType Name=\"EnterpriseResource\"><Key><PropertyRef Name=\"Id\"/></Key><Property Name=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"Name\" Type=\"Edm.String\"/><Property Name=\"Email\" Type=\"Edm.String\"/></EntityType>" +
      "<EntityType Name=\"DraftTask\"><Key><PropertyRef Name=\"Id\"/></Key><Property Name=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"Name\" Type=\"Edm.String\"/></EntityType>" +
      "<EntityType Name=\"Phase\"><Key><PropertyRef Name=\"Id\"/></Key><Property Name=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"Name\" Type=\"Edm.String\"/></EntityType>" +
      "<EntityType Name=\"Calendar\"><Key><PropertyRef Name=\"Id\"/></Key><Property Name=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"Name\" Type=\"Edm.String\"/></EntityType>" +
      "<EntityType Name=\"TimeSheetPeriod\"><Key><PropertyRef Name=\"Id\"/></Key><Property Name=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"Name\" Type=\"Edm.String\"/><Property Name=\"Start\" Type=\"Edm.DateTime\"/></EntityType>" +
      "<EntityType Name=\"TimeSheet\"><Key><PropertyRef Name=\"Id\"/></Key><Property Name=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"Name\" Type=\"Edm.String\"/><Property Name=\"Comments\" Type=\"Edm.String\"/></EntityType>" +
      "<EntityType Name=\"TimeSheetLine\"><Key><PropertyRef Name=\"Id\"/></Key><Property Name=\"Id\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"TaskName\" Type=\"Edm.String\"/></EntityType>" +
      "</Schema><Schema Namespace=\"SP\" xmlns=\"http://schemas.microsoft.com/ado/2009/11/edm\"><EntityContainer Name=\"ApiData\">" +
      "<EntitySet Name=\"DraftProjects\" EntityType=\"PS.DraftProject\"/><EntitySet Name=\"Stages\" EntityType=\"PS.Stage\"/><EntitySet Name=\"Phases\" EntityType=\"PS.Phase\"/><EntitySet Name=\"DraftTasks\" EntityType=\"PS.DraftTask\"/><EntitySet Name=\"EnterpriseResources\" EntityType=\"PS.EnterpriseResource\"/>" +
      "<EntitySet Name=\"Calendars\" EntityType=\"PS.Calendar\"/><EntitySet Name=\"TimeSheetPeriods\" EntityType=\"PS.TimeSheetPeriod\"/><EntitySet Name=\"TimeSheets\" EntityType=\"PS.TimeSheet\"/><EntitySet Name=\"TimeSheetLines\" EntityType=\"PS.TimeSheetLine\"/>" +
      "</EntityContainer></Schema></edmx:DataServices></edmx:Edmx>";
    /// <summary>The EDMX of _api/ProjectData/$metadata, the reporting data.</summary>
    public string ReportingMetadata =
      "<?xml version=\"1.0\" encoding=\"utf-8\"?><edmx:Edmx Version=\"1.0\" xmlns:edmx=\"http://schemas.microsoft.com/ado/2007/06/edmx\"><edmx:DataServices>" +
      "<Schema Namespace=\"ReportingData\" xmlns=\"http://schemas.microsoft.com/ado/2009/11/edm\">" +
      "<EntityType Name=\"Project\"><Key><PropertyRef Name=\"ProjectId\"/></Key><Property Name=\"ProjectId\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"ProjectName\" Type=\"Edm.String\"/><Property Name=\"ProjectCost\" Type=\"Edm.Decimal\"/></EntityType>" +
      "<EntityContainer Name=\"ReportingData\"><EntitySet Name=\"Projects\" EntityType=\"ReportingData.Project\"/></EntityContainer>" +
      "</Schema></edmx:DataServices></edmx:Edmx>";

    public ProjectServer() {
      int port;
      TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
      probe.Start();
      port = ((IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      Url = "http://127.0.0.1:" + port + "/sites/pwa/";
      listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
      listener.Start();
      thread = new Thread(Loop) { IsBackground = true };
      thread.Start();
    }

    /// <summary>Adds a record to the set (an Id is made when none is given) and returns it.</summary>
    public Dictionary<string, object> Add(string set, params object[] nameValues) {
      Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
      for (int i = 0; i + 1 < nameValues.Length; i += 2) row[(string)nameValues[i]] = nameValues[i + 1];
      if (!row.ContainsKey("Id")) row["Id"] = Guid.NewGuid().ToString();
      row["__etag"] = 1;
      lock (gate) {
        if (!Sets.ContainsKey(set)) Sets[set] = new List<Dictionary<string, object>>();
        Sets[set].Add(row);
      }
      return row;
    }

    public Dictionary<string, object> Find(string set, string id) {
      lock (gate) {
        List<Dictionary<string, object>> rows;
        return Sets.TryGetValue(set, out rows) ? rows.FirstOrDefault(r => string.Equals(Convert.ToString(r["Id"]), id, StringComparison.OrdinalIgnoreCase)) : null;
      }
    }

    /// <summary>Accepts the token as a bearer token from now on (the token service issued it for this site).</summary>
    public void AcceptToken(string token) {
      lock (gate) tokens.Add(token);
    }

    private void Loop() {
      while (listener.IsListening) {
        HttpListenerContext ctx;
        try { ctx = listener.GetContext(); } catch (Exception) { return; }
        try { Handle(ctx); } catch (Exception ex) {
          try { Reply(ctx, 500, Error(ex.Message)); } catch (Exception) { }
        }
      }
    }

    private static object Error(string message) {
      return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "code", "-1, Microsoft.SharePoint.Client.ServerException" }, { "message", new Dictionary<string, object> { { "lang", "en-US" }, { "value", message } } } } } };
    }

    private void Reply(HttpListenerContext ctx, int status, object body) {
      ctx.Response.StatusCode = status;
      if (body != null) {
        byte[] data = Encoding.UTF8.GetBytes(json.Serialize(body));
        ctx.Response.ContentType = "application/json;odata=nometadata;charset=utf-8";
        ctx.Response.ContentLength64 = data.Length;
        ctx.Response.OutputStream.Write(data, 0, data.Length);
      }
      ctx.Response.Close();
    }

    private void Handle(HttpListenerContext ctx) {
      HttpListenerRequest req = ctx.Request;
      string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
      string method = req.HttpMethod;
      string body;
      using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
      lock (gate) Requests.Add(method + " " + path + Uri.UnescapeDataString(req.Url.Query));
      string site = new Uri(Url).AbsolutePath;
      if (!path.StartsWith(site, StringComparison.OrdinalIgnoreCase)) { Reply(ctx, 404, Error("No site at " + path)); return; }
      string rest = path.Substring(site.Length);

      if (rest.Equals("_forms/default.aspx", StringComparison.OrdinalIgnoreCase) && method == "POST") {
        Dictionary<string, string> form = body.Split('&').Where(p => p.Contains("=")).ToDictionary(p => Uri.UnescapeDataString(p.Substring(0, p.IndexOf('='))), p => Uri.UnescapeDataString(p.Substring(p.IndexOf('=') + 1).Replace('+', ' ')));
        string login, passwd;
        form.TryGetValue("login", out login);
        form.TryGetValue("passwd", out passwd);
        if (login != User || passwd != Password) { Reply(ctx, 403, Error("The sign-in name or password does not match one in the directory.")); return; }
        string session = Guid.NewGuid().ToString("N");
        lock (gate) sessions.Add(session);
        ctx.Response.AppendHeader("Set-Cookie", "FedAuth=" + session + "; path=/; HttpOnly");
        ctx.Response.AppendHeader("Set-Cookie", "rtFa=" + session + "; path=/; HttpOnly");
        Reply(ctx, 302, null);
        return;
      }
      bool clientService = rest.StartsWith("_vti_bin/client.svc", StringComparison.OrdinalIgnoreCase);
      if (!rest.StartsWith("_api/", StringComparison.OrdinalIgnoreCase) && !clientService) { Reply(ctx, 404, Error("Not found")); return; }
      if (!SignedIn(req)) {
        ctx.Response.AppendHeader("WWW-Authenticate", "Bearer realm=\"" + Realm + "\",client_id=\"" + ResourcePrincipal + "\",trusted_issuers=\"00000001-0000-0000-c000-000000000000@*\"");
        Reply(ctx, 401, Error("Access denied. You do not have permission to perform this action or access this resource."));
        return;
      }
      if (clientService) { Reply(ctx, 200, new Dictionary<string, object>()); return; }
      rest = rest.Substring("_api/".Length);
      if ((rest.Equals("$metadata", StringComparison.OrdinalIgnoreCase) || rest.Equals("ProjectData/$metadata", StringComparison.OrdinalIgnoreCase)) && method == "GET") {
        byte[] data = Encoding.UTF8.GetBytes(rest.StartsWith("ProjectData", StringComparison.OrdinalIgnoreCase) ? ReportingMetadata : Metadata);
        ctx.Response.ContentType = "application/xml;charset=utf-8";
        ctx.Response.ContentLength64 = data.Length;
        ctx.Response.OutputStream.Write(data, 0, data.Length);
        ctx.Response.Close();
        return;
      }
      if ((rest.Equals("ProjectData", StringComparison.OrdinalIgnoreCase) || rest.Equals("ProjectData/", StringComparison.OrdinalIgnoreCase)) && method == "GET") {
        List<string> names;
        lock (gate) names = Sets.Keys.Where(k => k.StartsWith("ProjectData/", StringComparison.OrdinalIgnoreCase)).Select(k => k.Substring("ProjectData/".Length)).ToList();
        Reply(ctx, 200, new Dictionary<string, object> { { "value", names.Select(n => (object)new Dictionary<string, object> { { "name", n }, { "url", n } }).ToArray() } });
        return;
      }
      if (rest.Equals("contextinfo", StringComparison.OrdinalIgnoreCase)) {
        Reply(ctx, 200, new Dictionary<string, object> { { "FormDigestValue", Digest }, { "FormDigestTimeoutSeconds", 1800 }, { "WebFullUrl", Url.TrimEnd('/') } });
        return;
      }
      if (method != "GET" && req.Headers["X-RequestDigest"] != Digest) { Reply(ctx, 403, Error("The security validation for this page is invalid.")); return; }

      Match m;
      if ((m = Regex.Match(rest, @"^ProjectServer/Projects\(guid'([^']+)'\)/checkOut\(\)$", RegexOptions.IgnoreCase)).Success) {
        Dictionary<string, object> p = Find("Projects", m.Groups[1].Value);
        if (p == null) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        lock (gate) {
          if (true.Equals(p["IsCheckedOut"])) { Reply(ctx, 500, Error("CICOCheckedOutInOtherSession: the project is checked out.")); return; }
          p["IsCheckedOut"] = true;
          p["__draft"] = new Dictionary<string, object>(p, StringComparer.OrdinalIgnoreCase);
        }
        ctx.Response.AppendHeader("ETag", "\"" + p["__etag"] + "\"");
        Reply(ctx, 200, Public(p, null));
        return;
      }
      if ((m = Regex.Match(rest, @"^ProjectServer/Projects\(guid'([^']+)'\)/Draft/(checkIn|publish)\((true|false)\)$", RegexOptions.IgnoreCase)).Success) {
        Dictionary<string, object> p = Find("Projects", m.Groups[1].Value);
        if (p == null) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        bool flag = m.Groups[3].Value == "true";
        lock (gate) {
          bool publish = m.Groups[2].Value.Equals("publish", StringComparison.OrdinalIgnoreCase);
          // A forced check-in of a project that is not checked out does nothing; anything else needs the check-out.
          if (!true.Equals(p["IsCheckedOut"]) && (publish || !flag)) { Reply(ctx, 500, Error("CICONotCheckedOut: the project is not checked out.")); return; }
          if (publish) {
            Dictionary<string, object> draft = p.ContainsKey("__draft") ? (Dictionary<string, object>)p["__draft"] : null;
            if (draft != null) foreach (KeyValuePair<string, object> e in draft.Where(e => !e.Key.StartsWith("__") && e.Key != "IsCheckedOut").ToList()) p[e.Key] = e.Value;
            p["__etag"] = (int)p["__etag"] + 1;
            if (flag) { p["IsCheckedOut"] = false; p.Remove("__draft"); }
          } else {
            p["IsCheckedOut"] = false;
            p.Remove("__draft");
          }
        }
        Reply(ctx, 200, new Dictionary<string, object> { { "Id", Guid.NewGuid().ToString() } });
        return;
      }
      if ((m = Regex.Match(rest, @"^ProjectServer/Projects\(guid'([^']+)'\)/Draft$", RegexOptions.IgnoreCase)).Success && (method == "PATCH" || method == "MERGE")) {
        Dictionary<string, object> p = Find("Projects", m.Groups[1].Value);
        if (p == null) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        lock (gate) {
          if (!true.Equals(p["IsCheckedOut"])) { Reply(ctx, 500, Error("CICONotCheckedOut: the project is not checked out.")); return; }
          Dictionary<string, object> draft = (Dictionary<string, object>)p["__draft"];
          foreach (KeyValuePair<string, object> e in (Dictionary<string, object>)json.DeserializeObject(body)) if (!e.Key.Equals("Id", StringComparison.OrdinalIgnoreCase)) draft[e.Key] = e.Value;
        }
        Reply(ctx, 204, null);
        return;
      }
      if ((m = Regex.Match(rest, @"^ProjectServer/Projects\(guid'([^']+)'\)/Draft/(\w+)$", RegexOptions.IgnoreCase)).Success && method == "POST") {
        // A new entity below the checked-out project (Draft/Tasks...), kept with its ProjectId.
        Dictionary<string, object> p = Find("Projects", m.Groups[1].Value);
        if (p == null) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        if (!true.Equals(p["IsCheckedOut"])) { Reply(ctx, 500, Error("CICONotCheckedOut: the project is not checked out.")); return; }
        Dictionary<string, object> values = (Dictionary<string, object>)json.DeserializeObject(body);
        Dictionary<string, object> created = Add(m.Groups[2].Value, values.SelectMany(e => new object[] { e.Key, e.Value }).Concat(new object[] { "ProjectId", m.Groups[1].Value }).ToArray());
        Reply(ctx, 201, Public(created, null));
        return;
      }
      if ((m = Regex.Match(rest, @"^ProjectServer/Projects\(guid'([^']+)'\)/Draft/(\w+)\(guid'([^']+)'\)$", RegexOptions.IgnoreCase)).Success && (method == "PATCH" || method == "MERGE" || method == "DELETE")) {
        // An entity below the checked-out project, changed or deleted.
        Dictionary<string, object> p = Find("Projects", m.Groups[1].Value);
        Dictionary<string, object> child = Find(m.Groups[2].Value, m.Groups[3].Value);
        if (p == null || child == null || !string.Equals(Convert.ToString(child["ProjectId"]), m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        if (!true.Equals(p["IsCheckedOut"])) { Reply(ctx, 500, Error("CICONotCheckedOut: the project is not checked out.")); return; }
        lock (gate) {
          if (method == "DELETE") Sets[m.Groups[2].Value].Remove(child);
          else foreach (KeyValuePair<string, object> e in (Dictionary<string, object>)json.DeserializeObject(body)) if (!e.Key.Equals("Id", StringComparison.OrdinalIgnoreCase)) child[e.Key] = e.Value;
        }
        Reply(ctx, 204, null);
        return;
      }
      if (rest.Equals("ProjectServer/Stages/Add()", StringComparison.OrdinalIgnoreCase) && method == "POST") {
        Dictionary<string, object> parameters = ((Dictionary<string, object>)json.DeserializeObject(body))["parameters"] as Dictionary<string, object>;
        if (parameters == null || !parameters.ContainsKey("Name")) { Reply(ctx, 400, Error("The parameter Name is required.")); return; }
        Dictionary<string, object> stage = Add("Stages", "Name", parameters["Name"], "Description", parameters.ContainsKey("Description") ? parameters["Description"] : null, "PhaseId", parameters.ContainsKey("PhaseId") ? parameters["PhaseId"] : null, "Behavior", parameters.ContainsKey("Behavior") ? parameters["Behavior"] : null, "CheckInRequired", parameters.ContainsKey("CheckInRequired") ? parameters["CheckInRequired"] : null);
        // The linked entities, as $expand shows them: Phase and WorkflowStatusPage by their Id.
        if (parameters.ContainsKey("PhaseId")) stage["Phase"] = new Dictionary<string, object> { { "Id", parameters["PhaseId"] } };
        if (parameters.ContainsKey("WorkflowStatusPageId")) stage["WorkflowStatusPage"] = new Dictionary<string, object> { { "Id", parameters["WorkflowStatusPageId"] } };
        if (parameters.ContainsKey("ProjectDetailPages")) stage["ProjectDetailPages"] = ((object[])parameters["ProjectDetailPages"]).Select(o => (object)new Dictionary<string, object>(((Dictionary<string, object>)o))).ToArray();
        Reply(ctx, 200, Public(stage, null));
        return;
      }
      if ((m = Regex.Match(rest, @"^ProjectServer/TimeSheetPeriods\(guid'([^']+)'\)/createTimeSheet\(\)$", RegexOptions.IgnoreCase)).Success) {
        if (Find("TimeSheetPeriods", m.Groups[1].Value) == null) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        Dictionary<string, object> sheet = Add("TimeSheets", "PeriodId", m.Groups[1].Value, "Name", "My Timesheet");
        Reply(ctx, 200, Public(sheet, null));
        return;
      }
      if ((m = Regex.Match(rest, @"^ProjectServer/TimeSheetPeriods\(guid'([^']+)'\)/TimeSheet(/Lines)?$", RegexOptions.IgnoreCase)).Success) {
        // The period's own timesheet (one entity, the TimeSheets record with that PeriodId; PATCH
        // changes it) and its lines (the TimeSheetLines with that PeriodId).
        Dictionary<string, object> sheet;
        lock (gate) sheet = Sets.ContainsKey("TimeSheets") ? Sets["TimeSheets"].FirstOrDefault(r => string.Equals(Convert.ToString(r["PeriodId"]), m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) : null;
        if (sheet == null) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        if (m.Groups[2].Success && method == "GET") {
          List<Dictionary<string, object>> lines;
          lock (gate) lines = Sets.ContainsKey("TimeSheetLines") ? Sets["TimeSheetLines"].Where(r => string.Equals(Convert.ToString(r["PeriodId"]), m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)).ToList() : new List<Dictionary<string, object>>();
          ReplyList(ctx, req, lines);
        } else if (!m.Groups[2].Success && method == "GET") {
          Reply(ctx, 200, Public(sheet, (req.QueryString["$select"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)));
        } else if (!m.Groups[2].Success && (method == "PATCH" || method == "MERGE")) {
          lock (gate) foreach (KeyValuePair<string, object> e in (Dictionary<string, object>)json.DeserializeObject(body)) if (!e.Key.Equals("Id", StringComparison.OrdinalIgnoreCase) && !e.Key.Equals("PeriodId", StringComparison.OrdinalIgnoreCase)) sheet[e.Key] = e.Value;
          Reply(ctx, 204, null);
        } else {
          Reply(ctx, 405, Error("Method not allowed"));
        }
        return;
      }
      if ((m = Regex.Match(rest, @"^ProjectServer/(\w+)\(guid'([^']+)'\)/(\w+)\(guid'([^']+)'\)/(\w+)$", RegexOptions.IgnoreCase)).Success && method == "GET") {
        // Two levels down: Projects(guid'p')/Tasks(guid't')/Calendar is the Calendars record the
        // task's CalendarId names (a single entity); .../Assignments are the Assignments whose
        // TaskId is t.
        Dictionary<string, object> parent = Find(m.Groups[1].Value, m.Groups[2].Value);
        Dictionary<string, object> item = Find(m.Groups[3].Value, m.Groups[4].Value);
        string parentKey = m.Groups[1].Value.TrimEnd('s') + "Id", itemKey = m.Groups[3].Value.TrimEnd('s') + "Id", nav = m.Groups[5].Value;
        if (parent == null || item == null || !string.Equals(Convert.ToString(item.ContainsKey(parentKey) ? item[parentKey] : null), m.Groups[2].Value, StringComparison.OrdinalIgnoreCase)) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        if (item.ContainsKey(nav + "Id")) {
          Dictionary<string, object> target = Find(nav + "s", Convert.ToString(item[nav + "Id"]));
          if (target == null) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
          Reply(ctx, 200, Public(target, (req.QueryString["$select"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)));
          return;
        }
        List<Dictionary<string, object>> related;
        lock (gate) related = Sets.ContainsKey(nav) ? Sets[nav].Where(r => r.ContainsKey(itemKey) && string.Equals(Convert.ToString(r[itemKey]), m.Groups[4].Value, StringComparison.OrdinalIgnoreCase)).ToList() : new List<Dictionary<string, object>>();
        ReplyList(ctx, req, related);
        return;
      }
      if ((m = Regex.Match(rest, @"^ProjectServer/(\w+)\(guid'([^']+)'\)/(\w+)$", RegexOptions.IgnoreCase)).Success && method == "GET") {
        // The entities below a parent: Projects(guid'id')/Tasks are the Tasks whose ProjectId is id.
        if (Find(m.Groups[1].Value, m.Groups[2].Value) == null || !Sets.ContainsKey(m.Groups[3].Value)) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        string parentKey = m.Groups[1].Value.Equals("TimeSheetPeriods", StringComparison.OrdinalIgnoreCase) ? "PeriodId" : m.Groups[1].Value.TrimEnd('s') + "Id";
        List<Dictionary<string, object>> children;
        lock (gate) children = Sets[m.Groups[3].Value].Where(r => r.ContainsKey(parentKey) && string.Equals(Convert.ToString(r[parentKey]), m.Groups[2].Value, StringComparison.OrdinalIgnoreCase)).ToList();
        ReplyList(ctx, req, children);
        return;
      }
      m = Regex.Match(rest, @"^(ProjectServer|ProjectData)/(\w+)(?:\(guid'([^']+)'\))?$", RegexOptions.IgnoreCase);
      if (!m.Success) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
      string set = (m.Groups[1].Value.Equals("ProjectData", StringComparison.OrdinalIgnoreCase) ? "ProjectData/" : "") + m.Groups[2].Value;
      string id = m.Groups[3].Success ? m.Groups[3].Value : null;
      if (!Sets.ContainsKey(set)) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
      string[] select = (req.QueryString["$select"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
      string[] expand = (req.QueryString["$expand"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
      if (method == "GET" && id == null) {
        List<Dictionary<string, object>> rows;
        lock (gate) rows = Sets[set].ToList();
        ReplyList(ctx, req, rows);
        return;
      }
      Dictionary<string, object> row = id == null ? null : Find(set, id);
      if (id != null && row == null) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
      if (method == "GET") { Reply(ctx, 200, Public(row, select, expand)); return; }
      if (set.StartsWith("ProjectData/")) { Reply(ctx, 405, Error("The reporting data is read only.")); return; }
      if (method == "POST" && id == null) {
        Dictionary<string, object> values = (Dictionary<string, object>)json.DeserializeObject(body);
        object[] pairs = values.SelectMany(e => new object[] { e.Key, e.Value }).ToArray();
        Dictionary<string, object> created = Add(set, pairs);
        ctx.Response.AppendHeader("ETag", "\"" + created["__etag"] + "\"");
        Reply(ctx, 201, Public(created, null));
        return;
      }
      string ifMatch = req.Headers["If-Match"];
      if (ifMatch != null && ifMatch != "*" && ifMatch.Trim('"', 'W', '/') != Convert.ToString(row["__etag"])) { Reply(ctx, 412, Error("The version of the entity does not match (ETag).")); return; }
      if (method == "DELETE") {
        lock (gate) Sets[set].Remove(row);
        Reply(ctx, 204, null);
        return;
      }
      if (method == "PATCH" || method == "MERGE" || (method == "POST" && req.Headers["X-HTTP-Method"] == "MERGE")) {
        Dictionary<string, object> values = (Dictionary<string, object>)json.DeserializeObject(body);
        lock (gate) {
          foreach (KeyValuePair<string, object> e in values) if (!e.Key.Equals("Id", StringComparison.OrdinalIgnoreCase)) row[e.Key] = e.Value;
          row["__etag"] = (int)row["__etag"] + 1;
        }
        Reply(ctx, 204, null);
        return;
      }
      Reply(ctx, 405, Error("Method not allowed"));
    }

    /// <summary>Answers a list with the $filter, $orderby (as text), $skip, $top, $select and $expand of the request.</summary>
    private void ReplyList(HttpListenerContext ctx, HttpListenerRequest req, List<Dictionary<string, object>> all) {
      string[] select = (req.QueryString["$select"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
      string[] expand = (req.QueryString["$expand"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
      IEnumerable<Dictionary<string, object>> rows = all;
      string filter = req.QueryString["$filter"];
      if (!string.IsNullOrEmpty(filter)) rows = rows.Where(r => new Filter(filter).Matches(r)).ToList();
      string orderBy = req.QueryString["$orderby"];
      if (!string.IsNullOrEmpty(orderBy)) {
        IOrderedEnumerable<Dictionary<string, object>> ordered = null;
        foreach (string spec in orderBy.Split(',')) {
          string[] parts = spec.Trim().Split(' ');
          string field = parts[0];
          bool desc = parts.Length > 1 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
          Func<Dictionary<string, object>, string> key = r => r.ContainsKey(field) ? Convert.ToString(r[field], CultureInfo.InvariantCulture) : null;
          ordered = ordered == null ? (desc ? rows.OrderByDescending(key, StringComparer.OrdinalIgnoreCase) : rows.OrderBy(key, StringComparer.OrdinalIgnoreCase))
            : (desc ? ordered.ThenByDescending(key, StringComparer.OrdinalIgnoreCase) : ordered.ThenBy(key, StringComparer.OrdinalIgnoreCase));
        }
        rows = ordered.ToList();
      }
      int skip = 0, top = int.MaxValue;
      int.TryParse(req.QueryString["$skip"], out skip);
      if (req.QueryString["$top"] != null) int.TryParse(req.QueryString["$top"], out top);
      Reply(ctx, 200, new Dictionary<string, object> { { "value", rows.Skip(skip).Take(top).Select(r => Public(r, select, expand)).ToArray() } });
    }

    private bool SignedIn(HttpListenerRequest req) {
      string auth = req.Headers["Authorization"];
      if (auth != null && auth == "Bearer " + AccessToken) return true;
      lock (gate) if (auth != null && auth.StartsWith("Bearer ") && tokens.Contains(auth.Substring("Bearer ".Length))) return true;
      Cookie fedAuth = req.Cookies["FedAuth"];
      lock (gate) return fedAuth != null && sessions.Contains(fedAuth.Value);
    }

    private static Dictionary<string, object> Public(Dictionary<string, object> row, string[] select, string[] expand = null) {
      Dictionary<string, object> result = new Dictionary<string, object>();
      foreach (KeyValuePair<string, object> e in row) {
        if (e.Key.StartsWith("__")) continue;
        bool nested = e.Value is object[] || e.Value is Dictionary<string, object>;
        if (nested && (expand == null || !expand.Any(x => x.Equals(e.Key, StringComparison.OrdinalIgnoreCase)))) continue;
        if (select != null && select.Length > 0 && !nested && !select.Any(s => s.Equals(e.Key, StringComparison.OrdinalIgnoreCase))) continue;
        result[e.Key] = e.Value;
      }
      return result;
    }

    /// <summary>A $filter: comparisons joined by and/or, with 'text', guid'id', numbers, true/false and null.</summary>
    private sealed class Filter {
      private readonly List<string> tokens = new List<string>();
      private int pos;
      private Dictionary<string, object> row;

      public Filter(string text) {
        foreach (Match t in Regex.Matches(text, @"guid'[^']*'|'(?:[^']|'')*'|\(|\)|[^\s()]+")) tokens.Add(t.Value);
      }

      public bool Matches(Dictionary<string, object> r) { row = r; pos = 0; return Or(); }

      private bool Or() { bool v = And(); while (pos < tokens.Count && tokens[pos] == "or") { pos++; bool w = And(); v = v || w; } return v; }
      private bool And() { bool v = Primary(); while (pos < tokens.Count && tokens[pos] == "and") { pos++; bool w = Primary(); v = v && w; } return v; }

      private bool Primary() {
        if (tokens[pos] == "(") { pos++; bool v = Or(); pos++; return v; }
        if (tokens[pos] == "not") { pos++; return !Primary(); }
        string field = tokens[pos++], op = tokens[pos++], literal = tokens[pos++];
        object actual;
        row.TryGetValue(field, out actual);
        object expected = Literal(literal);
        int cmp = Compare(actual, expected);
        switch (op) {
          case "eq": return cmp == 0;
          case "ne": return cmp != 0;
          case "gt": return cmp > 0;
          case "ge": return cmp >= 0;
          case "lt": return cmp < 0;
          case "le": return cmp <= 0;
        }
        throw new InvalidOperationException("Unknown operator " + op);
      }

      private static object Literal(string t) {
        if (t == "null") return null;
        if (t.StartsWith("guid'")) return t.Substring(5, t.Length - 6);
        if (t.StartsWith("'")) return t.Substring(1, t.Length - 2).Replace("''", "'");
        if (t == "true" || t == "false") return t == "true";
        return decimal.Parse(t, CultureInfo.InvariantCulture);
      }

      private static int Compare(object a, object b) {
        if (a == null || b == null) return a == null && b == null ? 0 : (a == null ? -1 : 1);
        if (b is decimal) return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(b);
        if (b is bool) return Convert.ToBoolean(a).CompareTo(b);
        return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), (string)b, StringComparison.OrdinalIgnoreCase);
      }
    }

    public void Dispose() {
      try { listener.Stop(); listener.Close(); } catch (Exception) { }
    }
  }
}
