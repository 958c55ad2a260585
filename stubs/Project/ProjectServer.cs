// Stand-in for a Project Server site, the far end of part 007_cos210O (the Microsoft Project
// provider), reached through the provider's URL setting. A small HttpListener on 127.0.0.1 (free
// port chosen at run time) that keeps its records in memory and answers the calls the part makes:
// the sign-in address (_forms/default.aspx?wa=wsignin1.0, user and password as a form, answered
// with a FedAuth cookie); _vti_bin/client.svc (its bearer challenge names the realm); _api/contextinfo (the request digest); the service metadata
// (_api/$metadata and _api/ProjectData/$metadata, from Metadata and ReportingMetadata: an entity
// type with its properties and an entity set for each set the provider's table and view lists
// name, DraftTasks and PublishedAssignments among them); the
// reporting service document (_api/ProjectData, its entity sets); _api/ProjectServer/<Set> and
// _api/ProjectData/<Set> with $select, $filter (eq, ne, gt, ge, lt, le, and, or, not, startswith,
// endswith, substringof, contains; guid'..' and datetime'..' values), $orderby, $expand, $top
// and $skip; the entities below a parent (Projects(guid'id')/Tasks, by the child's ProjectId) and
// one of them (Projects(guid'id')/Tasks(guid't'));
// one entity (<Set>(guid'id')); POST, PATCH/MERGE (If-Match against the entity's ETag)
// and DELETE; Projects(guid'id')/checkOut(), PATCH of .../Draft (the checked-out copy), POST to
// .../Draft/<Set> (a new entity below the checked-out project), PATCH and DELETE of
// .../Draft/<Set>(guid'id'),
// .../Draft/checkIn(force), .../Draft/publish(checkIn) (the draft becomes the published project),
// Stages/Add() and TimeSheetPeriods(guid'id')/createTimeSheet(), the period's timesheet
// (TimeSheetPeriods(guid'id')/TimeSheet: GET, PATCH) and its lines (.../TimeSheet/Lines: GET, POST;
// .../Lines(guid'id'): GET, PATCH, DELETE), a single navigation one level down
// (EnterpriseResources(guid'id')/Calendar by the resource's CalendarId) or kept in its parent (a
// stage's ProjectDetailPages), the entities two levels down (Projects(guid'p')/Tasks(guid't')/Calendar
// by the task's CalendarId, .../Assignments by their TaskId), and link fields in writes ("Phase/Id":
// id points the stage's Phase at that entity). A collection with no records answers an empty list.
// Every _api call needs the
// sign-in cookie or a bearer token it issued (a bearer header without such a token is refused,
// cookie or not); writes need the request digest.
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
    /// <summary>
    /// The EDMX of _api/$metadata: the PS entity types and the SP container of entity sets, one set
    /// for each that the provider's table and view lists name (DraftTasks behind Tasks,
    /// PublishedAssignments behind Tasks_Assignments...), each type with its properties.
    /// </summary>
    public string Metadata = Edmx("PS",
      Type("DraftProject", "Id:Guid", "Name:String:255", "Description:String", "IsCheckedOut:Boolean", "StartDate:DateTime", "FinishDate:DateTime", "PercentComplete:Int32"),
      Type("DraftTask", "Id:Guid", "Name:String:255", "Start:DateTime", "Finish:DateTime", "Duration:String", "PercentComplete:Int32", "IsMilestone:Boolean", "Notes:String"),
      Type("PublishedTask", "Id:Guid", "Name:String:255", "Start:DateTime", "Finish:DateTime", "Duration:String", "PercentComplete:Int32", "IsMilestone:Boolean", "Notes:String"),
      Type("DraftAssignment", "Id:Guid", "Start:DateTime", "Finish:DateTime", "Work:String", "PercentWorkComplete:Int32", "Notes:String"),
      Type("PublishedAssignment", "Id:Guid", "Start:DateTime", "Finish:DateTime", "Work:String", "PercentWorkComplete:Int32", "Notes:String"),
      Type("DraftProjectResource", "Id:Guid", "Name:String:255", "Email:String", "CanLevel:Boolean"),
      Type("PublishedProjectResource", "Id:Guid", "Name:String:255", "Email:String", "CanLevel:Boolean"),
      Type("DraftTaskLink", "Id:Guid", "DependencyType:Int32", "LinkLagDuration:String"),
      Type("EnterpriseResource", "Id:Guid", "Name:String", "Email:String", "CanLevel:Boolean", "IsGeneric:Boolean"),
      Type("Calendar", "Id:Guid", "Name:String", "IsStandardCalendar:Boolean", "Created:DateTime"),
      Type("Phase", "Id:Guid", "Name:String", "Description:String"),
      Type("Stage", "Id:Guid", "Name:String", "Description:String", "Behavior:Int32", "CheckInRequired:Boolean", "LinkedPhase:Guid", "LinkedWorkflowStatusPage:Guid", "LinkedProjectDetailPages:String"),
      Type("Event", "Id:Int32", "Name:String", "SourceName:String"),
      Type("ProjectDetailPage", "Id:Guid", "Name:String", "PageType:Int32"),
      Type("TimeSheetPeriod", "Id:Guid", "Name:String", "Start:DateTime", "End:DateTime"),
      Type("TimeSheet", "Id:Guid", "Name:String", "Comments:String", "Status:Int32"),
      Type("TimeSheetLine", "Id:Guid", "TaskName:String", "ProjectName:String", "Comment:String")) ;
    /// <summary>The EDMX of _api/ProjectData/$metadata, the reporting data.</summary>
    public string ReportingMetadata =
      "<?xml version=\"1.0\" encoding=\"utf-8\"?><edmx:Edmx Version=\"1.0\" xmlns:edmx=\"http://schemas.microsoft.com/ado/2007/06/edmx\"><edmx:DataServices>" +
      "<Schema Namespace=\"ReportingData\" xmlns=\"http://schemas.microsoft.com/ado/2009/11/edm\">" +
      "<EntityType Name=\"Project\"><Key><PropertyRef Name=\"ProjectId\"/></Key><Property Name=\"ProjectId\" Type=\"Edm.Guid\" Nullable=\"false\"/><Property Name=\"ProjectName\" Type=\"Edm.String\"/><Property Name=\"ProjectCost\" Type=\"Edm.Decimal\"/></EntityType>" +
      "<EntityContainer Name=\"ReportingData\"><EntitySet Name=\"Projects\" EntityType=\"ReportingData.Project\"/></EntityContainer>" +
      "</Schema></edmx:DataServices></edmx:Edmx>";

    /// <summary>An entity type: Id is its key; each property as "Name:EdmType[:MaxLength]".</summary>
    private static string Type(string name, params string[] properties) {
      StringBuilder type = new StringBuilder("<EntityType Name=\"" + name + "\"><Key><PropertyRef Name=\"Id\"/></Key>");
      foreach (string property in properties) {
        string[] p = property.Split(':');
        type.Append("<Property Name=\"" + p[0] + "\" Type=\"Edm." + p[1] + "\"" + (p[0] == "Id" ? " Nullable=\"false\"" : "") + (p.Length > 2 ? " MaxLength=\"" + p[2] + "\"" : "") + "/>");
      }
      return type.Append("</EntityType>").ToString();
    }

    /// <summary>The EDMX of the types, with an SP container holding one set per type (named as the provider's lists name them).</summary>
    private static string Edmx(string ns, params string[] types) {
      StringBuilder sets = new StringBuilder();
      foreach (string type in types) {
        string name = Regex.Match(type, "Name=\"(\\w+)\"").Groups[1].Value;
        sets.Append("<EntitySet Name=\"" + (name.EndsWith("s") ? name : name + "s") + "\" EntityType=\"" + ns + "." + name + "\"/>");
      }
      return "<?xml version=\"1.0\" encoding=\"utf-8\"?><edmx:Edmx Version=\"1.0\" xmlns:edmx=\"http://schemas.microsoft.com/ado/2007/06/edmx\"><edmx:DataServices>" +
        "<Schema Namespace=\"" + ns + "\" xmlns=\"http://schemas.microsoft.com/ado/2009/11/edm\">" + string.Concat(types) + "</Schema>" +
        "<Schema Namespace=\"SP\" xmlns=\"http://schemas.microsoft.com/ado/2009/11/edm\"><EntityContainer Name=\"ApiData\">" + sets + "</EntityContainer></Schema></edmx:DataServices></edmx:Edmx>";
    }

    public ProjectServer(int port = 0) {
      TcpListener probe = new TcpListener(IPAddress.Loopback, port);
      probe.Start();
      port = ((IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      Url = "http://127.0.0.1:" + port + "/sites/pwa/";
      listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
      listener.Start();
      // The collections the service holds, empty until records are added.
      foreach (string set in new[] { "Projects", "Tasks", "Assignments", "ProjectResources", "TaskLinks", "EnterpriseResources", "Calendars", "Phases", "Stages", "Events", "ProjectDetailPages", "TimeSheetPeriods", "TimeSheets", "TimeSheetLines" })
        Sets[set] = new List<Dictionary<string, object>>();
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
        // Every exception becomes a 500, including one from a malformed JSON body, an unknown
        // filter function or operator, or a bad literal. An OData service answers such requests
        // with 400.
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
        // The digest here is fixed for the life of the server and is never checked for age, so the
        // FormDigestTimeoutSeconds value given out has no effect. A SharePoint site lets its
        // digest expire after that timeout and refuses writes that carry a stale one.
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
      if ((m = Regex.Match(rest, @"^ProjectServer/TimeSheetPeriods\(guid'([^']+)'\)/TimeSheet(/Lines(?:\(guid'([^']+)'\))?)?$", RegexOptions.IgnoreCase)).Success) {
        // The period's own timesheet (one entity, the TimeSheets record with that PeriodId; PATCH
        // changes it) and its lines (the TimeSheetLines with that PeriodId: list, add, and one line
        // read, changed or deleted).
        Dictionary<string, object> sheet;
        lock (gate) sheet = Sets.ContainsKey("TimeSheets") ? Sets["TimeSheets"].FirstOrDefault(r => string.Equals(Convert.ToString(r["PeriodId"]), m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) : null;
        if (sheet == null) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        List<Dictionary<string, object>> lines;
        lock (gate) lines = Sets["TimeSheetLines"].Where(r => string.Equals(Convert.ToString(r["PeriodId"]), m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)).ToList();
        Dictionary<string, object> line = m.Groups[3].Success ? lines.FirstOrDefault(r => string.Equals(Convert.ToString(r["Id"]), m.Groups[3].Value, StringComparison.OrdinalIgnoreCase)) : null;
        if (m.Groups[3].Success && line == null) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        if (line != null && method == "GET") {
          Reply(ctx, 200, Public(line, (req.QueryString["$select"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)));
        } else if (line != null && (method == "PATCH" || method == "MERGE")) {
          lock (gate) foreach (KeyValuePair<string, object> e in (Dictionary<string, object>)json.DeserializeObject(body)) if (!e.Key.Equals("Id", StringComparison.OrdinalIgnoreCase) && !e.Key.Equals("PeriodId", StringComparison.OrdinalIgnoreCase)) line[e.Key] = e.Value;
          Reply(ctx, 204, null);
        } else if (line != null && method == "DELETE") {
          lock (gate) Sets["TimeSheetLines"].Remove(line);
          Reply(ctx, 204, null);
        } else if (m.Groups[2].Success && line == null && method == "POST") {
          Dictionary<string, object> values = (Dictionary<string, object>)json.DeserializeObject(body);
          Dictionary<string, object> created = Add("TimeSheetLines", values.Where(e => !e.Key.Equals("PeriodId", StringComparison.OrdinalIgnoreCase)).SelectMany(e => new object[] { e.Key, e.Value }).Concat(new object[] { "PeriodId", m.Groups[1].Value }).ToArray());
          Reply(ctx, 201, Public(created, null));
        } else if (m.Groups[2].Success && line == null && method == "GET") {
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
      if ((m = Regex.Match(rest, @"^ProjectServer/(\w+)\(guid'([^']+)'\)/(\w+)\(guid'([^']+)'\)$", RegexOptions.IgnoreCase)).Success && method == "GET") {
        // One entity below its parent: Projects(guid'p')/Tasks(guid't') is the task t of project p.
        Dictionary<string, object> parent = Find(m.Groups[1].Value, m.Groups[2].Value);
        Dictionary<string, object> item = Find(m.Groups[3].Value, m.Groups[4].Value);
        string parentKey = m.Groups[1].Value.TrimEnd('s') + "Id";
        if (parent == null || item == null || !string.Equals(Convert.ToString(item.ContainsKey(parentKey) ? item[parentKey] : null), m.Groups[2].Value, StringComparison.OrdinalIgnoreCase)) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
        Reply(ctx, 200, Public(item, (req.QueryString["$select"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), (req.QueryString["$expand"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)));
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
        // A navigation kept in the parent (a stage's ProjectDetailPages) is answered from there; a
        // single navigation (EnterpriseResources(guid'id')/Calendar) is the record the parent's
        // CalendarId names.
        Dictionary<string, object> owner = Find(m.Groups[1].Value, m.Groups[2].Value);
        object kept;
        if (owner != null && owner.TryGetValue(m.Groups[3].Value, out kept) && kept is object[]) {
          ReplyList(ctx, req, ((object[])kept).Cast<Dictionary<string, object>>().ToList());
          return;
        }
        if (owner != null && owner.ContainsKey(m.Groups[3].Value + "Id")) {
          Dictionary<string, object> target = Find(m.Groups[3].Value + "s", Convert.ToString(owner[m.Groups[3].Value + "Id"]));
          if (target == null) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
          Reply(ctx, 200, Public(target, (req.QueryString["$select"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)));
          return;
        }
        if (owner == null || !Sets.ContainsKey(m.Groups[3].Value)) { Reply(ctx, 404, Error("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request")); return; }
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
          foreach (KeyValuePair<string, object> e in values) if (!e.Key.Equals("Id", StringComparison.OrdinalIgnoreCase)) SetField(row, e.Key, e.Value);
          row["__etag"] = (int)row["__etag"] + 1;
        }
        Reply(ctx, 204, null);
        return;
      }
      Reply(ctx, 405, Error("Method not allowed"));
    }

    /// <summary>
    /// Sets a field of a record. A field named "Nav/Id" (a stage's Phase/Id, as the provider writes
    /// its link columns) points the navigation at the entity of that id; a comma list, or a
    /// navigation that holds several, points it at each.
    /// </summary>
    private static void SetField(Dictionary<string, object> row, string name, object value) {
      if (!name.EndsWith("/Id", StringComparison.OrdinalIgnoreCase)) { row[name] = value; return; }
      string nav = name.Substring(0, name.Length - 3);
      object current;
      row.TryGetValue(nav, out current);
      string text = Convert.ToString(value, CultureInfo.InvariantCulture);
      if (value == null) row.Remove(nav);
      else if (current is object[] || text.Contains(",")) row[nav] = text.Split(',').Select(id => (object)new Dictionary<string, object> { { "Id", id.Trim() } }).ToArray();
      else row[nav] = new Dictionary<string, object> { { "Id", text } };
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
          // Sort keys are compared as case-insensitive text, unlike OData, which orders by the
          // property's type. Here 10 sorts before 9, and dates sort by their string form. A record
          // without the field gets a null key and sorts first in ascending order.
          Func<Dictionary<string, object>, string> key = r => r.ContainsKey(field) ? Convert.ToString(r[field], CultureInfo.InvariantCulture) : null;
          ordered = ordered == null ? (desc ? rows.OrderByDescending(key, StringComparer.OrdinalIgnoreCase) : rows.OrderBy(key, StringComparer.OrdinalIgnoreCase))
            : (desc ? ordered.ThenByDescending(key, StringComparer.OrdinalIgnoreCase) : ordered.ThenBy(key, StringComparer.OrdinalIgnoreCase));
        }
        rows = ordered.ToList();
      }
      int skip = 0, top = int.MaxValue;
      // A $skip that does not parse leaves skip at 0, and a $top that does not parse sets top to
      // 0, so "$top=abc" gives an empty list. An OData service answers 400 to either value.
      int.TryParse(req.QueryString["$skip"], out skip);
      if (req.QueryString["$top"] != null) int.TryParse(req.QueryString["$top"], out top);
      Reply(ctx, 200, new Dictionary<string, object> { { "value", rows.Skip(skip).Take(top).Select(r => Public(r, select, expand)).ToArray() } });
    }

    private bool SignedIn(HttpListenerRequest req) {
      string auth = req.Headers["Authorization"];
      if (auth != null && auth == "Bearer " + AccessToken) return true;
      lock (gate) if (auth != null && auth.StartsWith("Bearer ") && tokens.Contains(auth.Substring("Bearer ".Length))) return true;
      // A bearer header that holds no token it issued is refused, cookie or not.
      if (auth != null && auth.StartsWith("Bearer")) return false;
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
        foreach (Match t in Regex.Matches(text, @"guid'[^']*'|datetime'[^']*'|'(?:[^']|'')*'|\(|\)|,|[^\s(),]+")) tokens.Add(t.Value);
      }

      public bool Matches(Dictionary<string, object> r) { row = r; pos = 0; return Or(); }

      private bool Or() { bool v = And(); while (pos < tokens.Count && tokens[pos] == "or") { pos++; bool w = And(); v = v || w; } return v; }
      private bool And() { bool v = Primary(); while (pos < tokens.Count && tokens[pos] == "and") { pos++; bool w = Primary(); v = v && w; } return v; }

      private bool Primary() {
        if (tokens[pos] == "(") { pos++; bool v = Or(); pos++; return v; }
        if (tokens[pos] == "not") { pos++; return !Primary(); }
        if (pos + 1 < tokens.Count && tokens[pos + 1] == "(") {
          // startswith(Field, 'v'), endswith(Field, 'v'), contains(Field, 'v'), substringof('v', Field),
          // bare or compared with true/false.
          string function = tokens[pos].ToLowerInvariant();
          string first = tokens[pos + 2], second = tokens[pos + 4];
          pos += 6;
          bool substringOf = function == "substringof";
          string name = substringOf ? second : first, value = (string)Literal(substringOf ? first : second);
          object held;
          row.TryGetValue(name, out held);
          string text = Convert.ToString(held, CultureInfo.InvariantCulture) ?? "";
          bool result;
          switch (function) {
            case "startswith": result = text.StartsWith(value, StringComparison.OrdinalIgnoreCase); break;
            case "endswith": result = text.EndsWith(value, StringComparison.OrdinalIgnoreCase); break;
            case "contains": case "substringof": result = text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0; break;
            default: throw new InvalidOperationException("Unknown function " + function);
          }
          if (pos + 1 < tokens.Count && (tokens[pos] == "eq" || tokens[pos] == "ne")) {
            bool wanted = tokens[pos + 1] == "true";
            result = tokens[pos] == "eq" ? result == wanted : result != wanted;
            pos += 2;
          }
          return result;
        }
        string field = tokens[pos++], op = tokens[pos++], literal = tokens[pos++];
        object actual;
        // A field the record does not hold reads as null, so "Foo eq null" matches every record.
        // OData refuses a filter on a property the type does not define.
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
        if (t.StartsWith("datetime'")) return DateTime.Parse(t.Substring(9, t.Length - 10), CultureInfo.InvariantCulture);
        if (t.StartsWith("'")) return t.Substring(1, t.Length - 2).Replace("''", "'");
        if (t == "true" || t == "false") return t == "true";
        return decimal.Parse(t, CultureInfo.InvariantCulture);
      }

      private static int Compare(object a, object b) {
        if (a == null || b == null) return a == null && b == null ? 0 : (a == null ? -1 : 1);
        if (b is decimal) return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(b);
        if (b is bool) return Convert.ToBoolean(a).CompareTo(b);
        if (b is DateTime) return DateTime.Parse(Convert.ToString(a, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture).CompareTo(b);
        return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), (string)b, StringComparison.OrdinalIgnoreCase);
      }
    }

    public void Dispose() {
      try { listener.Stop(); listener.Close(); } catch (Exception) { }
    }
  }
}
