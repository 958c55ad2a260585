// Stand-in for the cloud file store that part 010_SharePointConnector reads through a box:// URI
// (its fixed API host api.box.com). It is the HTTP proxy that the proxy_server/proxy_port settings
// point at (the CONNECT handling and the TLS ending are Stubs.Tls.TlsEndingProxy's), keeping its
// files in memory by path ("/docs/people.json"); each folder and file has an id (the root folder
// "0"). With "Authorization: Bearer <AccessToken>" it answers:
//   GET /2.0/folders/{id}/items   the folder's files and subfolders ({"entries":[{type,id,name}]}),
//                                 paged by limit and marker (next_marker).
//   GET /2.0/files/{id}/content   the file's bytes.
// 401 without the token, 404 for an id it does not hold; other hosts are refused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Script.Serialization;
using Stubs.Tls;

namespace Stubs.Rest {
  public sealed class BoxStandIn : TlsEndingProxy {
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    public string AccessToken = "box-token";

    public BoxStandIn(X509Certificate2 certificate, int port = 0) : base(certificate, port) {
    }

    protected override Reply Refuse(string authority) {
      return authority.Split(':')[0] == "api.box.com" ? null : new Reply(403, "text/plain", "no such host here");
    }

    /// <summary>Every folder and file path, the root ("") first; an entry's id is its place in this list.</summary>
    private List<string> Paths() {
      var paths = new SortedSet<string>(StringComparer.Ordinal) { "" };
      foreach (string file in Files.Keys) {
        string[] parts = file.Trim('/').Split('/');
        for (int i = 1; i <= parts.Length; i++) paths.Add(string.Join("/", parts.Take(i)) + (i < parts.Length ? "/" : ""));
      }
      return paths.ToList();
    }

    protected override Reply Answer(Request request) {
      string auth;
      if (!request.Headers.TryGetValue("Authorization", out auth) || auth != "Bearer " + AccessToken) return new Reply(401, "application/json", "{\"code\":\"unauthorized\",\"message\":\"Bad token\"}");
      string[] target = request.Target.Split('?');
      string[] segments = target[0].Trim('/').Split('/');
      List<string> paths = Paths();
      int id;
      if (segments.Length < 3 || !int.TryParse(segments[2], out id) || id >= paths.Count) return new Reply(404, "application/json", "{\"code\":\"not_found\",\"message\":\"Not found\"}");
      string path = paths[id];
      if (segments[1] == "files" && segments.Length == 4 && segments[3] == "content" && !path.EndsWith("/") && path != "") return new Reply(200, "application/octet-stream", Files["/" + path]);
      if (segments[1] != "folders" || segments.Length != 4 || segments[3] != "items" || !(path == "" || path.EndsWith("/"))) return new Reply(404, "application/json", "{\"code\":\"not_found\",\"message\":\"Not found\"}");
      var query = HttpUtility.ParseQueryString(target.Length > 1 ? target[1] : "");
      int limit = int.Parse(query["limit"] ?? "100"), start = int.Parse(query["marker"] ?? "0");
      var children = paths.Select((p, i) => new { p, i }).Where(c => c.p.StartsWith(path) && c.p != path && !c.p.Substring(path.Length).TrimEnd('/').Contains("/")).ToList();
      var page = children.Skip(start).Take(limit).Select(c => new Dictionary<string, object> {
        { "type", c.p.EndsWith("/") ? "folder" : "file" }, { "id", c.i.ToString() }, { "name", c.p.Substring(path.Length).TrimEnd('/') } });
      string next = start + limit < children.Count ? (start + limit).ToString() : "";
      return new Reply(200, "application/json", new JavaScriptSerializer().Serialize(new Dictionary<string, object> { { "entries", page.ToList() }, { "next_marker", next } }));
    }
  }
}
