// Stand-in for the REST, JSON, XML and CSV sources that part 010_SharePointConnector reads through
// its URI setting (any HTTP(S) address a user points it at), and for the OAuth token address of
// its GetOAuthAccessToken, RefreshOAuthAccessToken and GetOAuthAuthorizationURL procedures.
// A small HttpListener on 127.0.0.1 (free port chosen at run time) that keeps its collections in
// memory:
//   GET    /{collection}[.json|.xml|.csv]   the collection as a document; the format follows the
//          extension, else the "format" query parameter, else JSON. Query parameters that name a
//          field filter rows by equality. Paging, when asked for: pagesize (or limit) with offset,
//          page (1-based) or pagetoken. A paged JSON document carries "next_page_token" and
//          "next_page_url", a paged XML document <next_page_token>/<next_page_url>, and every paged
//          reply a Link: <...>; rel="next" header (CSV pages carry only the header).
//   GET    /{collection}/{id}[.json|.xml|.csv]   one row; 404 when it is not there.
//   POST   /{collection}                    creates a row from a JSON object or form fields.
//   PUT | PATCH /{collection}/{id}          updates the fields given.
//   DELETE /{collection}/{id}               deletes the row.
//   POST   /oauth2/token                    grant_type authorization_code (code issued by
//          /oauth2/authorize), client_credentials, password (username and password must match
//          UserName/Password) or refresh_token; client_id and client_secret must match ClientId/ClientSecret. Answers access_token, refresh_token,
//          token_type, expires_in.
//   GET    /oauth2/authorize                answers 302 to redirect_uri with a code and the state.
// With RequireToken set, data calls need "Authorization: Bearer <token issued here>" (401 else).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml;

namespace Stubs.Rest {
  public sealed class RestSourceServer : IDisposable {
    private readonly HttpListener listener = new HttpListener();
    private readonly Thread thread;
    private readonly object gate = new object();
    private readonly JavaScriptSerializer json = new JavaScriptSerializer();
    private readonly Dictionary<string, List<Dictionary<string, object>>> collections =
      new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, int> nextIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> accessTokens = new HashSet<string>();
    private readonly HashSet<string> refreshTokens = new HashSet<string>();
    private readonly HashSet<string> codes = new HashSet<string>();
    private int counter;

    /// <summary>Base address, ending in "/".</summary>
    public readonly string Url;
    public string ClientId = "client";
    public string ClientSecret = "secret";
    public string UserName = "user", Password = "secret";
    public bool RequireToken;
    /// <summary>Every request as "METHOD path?query", in order.</summary>
    public readonly List<string> Requests = new List<string>();

    public RestSourceServer(int port = 0) {
      TcpListener probe = new TcpListener(IPAddress.Loopback, port);
      probe.Start();
      port = ((IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      Url = "http://127.0.0.1:" + port + "/";
      listener.Prefixes.Add(Url);
      listener.Start();
      thread = new Thread(Loop) { IsBackground = true };
      thread.Start();
    }

    /// <summary>Adds rows to a collection; each row gets an "id" when it has none.</summary>
    public void Add(string collection, params Dictionary<string, object>[] rows) {
      lock (gate) {
        foreach (Dictionary<string, object> row in rows) {
          Insert(collection, new Dictionary<string, object>(row, StringComparer.OrdinalIgnoreCase));
        }
      }
    }

    public List<Dictionary<string, object>> Rows(string collection) {
      lock (gate) {
        List<Dictionary<string, object>> rows;
        return collections.TryGetValue(collection, out rows) ? rows.Select(r => new Dictionary<string, object>(r)).ToList() : new List<Dictionary<string, object>>();
      }
    }

    private Dictionary<string, object> Insert(string collection, Dictionary<string, object> row) {
      List<Dictionary<string, object>> rows;
      if (!collections.TryGetValue(collection, out rows)) {
        rows = new List<Dictionary<string, object>>();
        collections[collection] = rows;
        nextIds[collection] = 1;
      }
      if (!row.ContainsKey("id") || row["id"] == null) {
        row["id"] = nextIds[collection];
      }
      int id;
      if (int.TryParse(Convert.ToString(row["id"], CultureInfo.InvariantCulture), out id) && id >= nextIds[collection]) {
        nextIds[collection] = id + 1;
      }
      rows.Add(row);
      return row;
    }

    private void Loop() {
      while (listener.IsListening) {
        HttpListenerContext context;
        try {
          context = listener.GetContext();
        } catch (Exception) {
          return;
        }
        try {
          Handle(context);
        } catch (Exception ex) {
          Send(context.Response, 500, "text/plain", ex.Message);
        }
      }
    }

    private void Handle(HttpListenerContext context) {
      HttpListenerRequest request = context.Request;
      string body;
      using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) {
        body = reader.ReadToEnd();
      }
      string path = request.Url.AbsolutePath.Trim('/');
      lock (gate) {
        Requests.Add(request.HttpMethod + " /" + path + request.Url.Query);
      }
      if (path.Equals("oauth2/token", StringComparison.OrdinalIgnoreCase)) {
        Token(context.Response, HttpUtility.ParseQueryString(body), request);
        return;
      }
      if (path.Equals("oauth2/authorize", StringComparison.OrdinalIgnoreCase)) {
        // Issues a code whatever response_type and client_id say, and for any redirect_uri, unlike
        // OAuth 2.0, where response_type and client_id are required on the authorize call.
        string code = Issue(codes, "code");
        string redirect = request.QueryString["redirect_uri"] ?? "";
        string state = request.QueryString["state"];
        context.Response.Redirect(redirect + (redirect.Contains("?") ? "&" : "?") + "code=" + code + (state == null ? "" : "&state=" + Uri.EscapeDataString(state)));
        context.Response.Close();
        return;
      }
      if (RequireToken) {
        string auth = request.Headers["Authorization"] ?? "";
        bool valid;
        lock (gate) {
          valid = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && accessTokens.Contains(auth.Substring(7).Trim());
        }
        if (!valid) {
          Send(context.Response, 401, "application/json", "{\"error\":\"invalid_token\"}");
          return;
        }
      }
      string format = null;
      string[] parts = path.Split('/');
      string last = parts[parts.Length - 1];
      foreach (string ext in new[] { "json", "xml", "csv" }) {
        if (last.EndsWith("." + ext, StringComparison.OrdinalIgnoreCase)) {
          format = ext;
          parts[parts.Length - 1] = last.Substring(0, last.Length - ext.Length - 1);
        }
      }
      format = format ?? (request.QueryString["format"] ?? "json").ToLowerInvariant();
      string collection = parts[0];
      string id = parts.Length > 1 ? parts[1] : null;
      lock (gate) {
        switch (request.HttpMethod.ToUpperInvariant()) {
          case "GET":
            if (id == null) {
              List(context.Response, collection, request, format);
            } else {
              Dictionary<string, object> row = Find(collection, id);
              if (row == null) {
                Send(context.Response, 404, "text/plain", "Not found: " + collection + "/" + id);
              } else {
                Document(context.Response, collection, new List<Dictionary<string, object>> { row }, format, null, null);
              }
            }
            return;
          case "POST": {
            Dictionary<string, object> row = Insert(collection, Fields(body, request.ContentType));
            Send(context.Response, 201, "application/json", json.Serialize(row));
            return;
          }
          case "PUT":
          case "PATCH": {
            Dictionary<string, object> row = id == null ? null : Find(collection, id);
            if (row == null) {
              Send(context.Response, 404, "text/plain", "Not found: " + collection + "/" + id);
              return;
            }
            foreach (KeyValuePair<string, object> field in Fields(body, request.ContentType)) {
              if (!field.Key.Equals("id", StringComparison.OrdinalIgnoreCase)) {
                row[field.Key] = field.Value;
              }
            }
            Send(context.Response, 200, "application/json", json.Serialize(row));
            return;
          }
          case "DELETE": {
            Dictionary<string, object> row = id == null ? null : Find(collection, id);
            if (row == null) {
              Send(context.Response, 404, "text/plain", "Not found: " + collection + "/" + id);
              return;
            }
            collections[collection].Remove(row);
            Send(context.Response, 204, "text/plain", "");
            return;
          }
          default:
            Send(context.Response, 405, "text/plain", "Method not allowed.");
            return;
        }
      }
    }

    private Dictionary<string, object> Find(string collection, string id) {
      List<Dictionary<string, object>> rows;
      if (!collections.TryGetValue(collection, out rows)) {
        return null;
      }
      return rows.FirstOrDefault(r => string.Equals(Convert.ToString(r["id"], CultureInfo.InvariantCulture), id, StringComparison.OrdinalIgnoreCase));
    }

    private Dictionary<string, object> Fields(string body, string contentType) {
      Dictionary<string, object> fields = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
      if ((contentType ?? "").IndexOf("json", StringComparison.OrdinalIgnoreCase) >= 0 || body.TrimStart().StartsWith("{")) {
        foreach (KeyValuePair<string, object> field in json.Deserialize<Dictionary<string, object>>(body)) {
          fields[field.Key] = field.Value;
        }
      } else {
        var form = HttpUtility.ParseQueryString(body);
        foreach (string key in form.AllKeys.Where(k => k != null)) {
          fields[key] = form[key];
        }
      }
      return fields;
    }

    private static readonly string[] PagingParameters = { "format", "pagesize", "limit", "offset", "page", "pagetoken" };

    private void List(HttpListenerResponse response, string collection, HttpListenerRequest request, string format) {
      List<Dictionary<string, object>> rows;
      if (!collections.TryGetValue(collection, out rows)) {
        Send(response, 404, "text/plain", "No collection " + collection + ".");
        return;
      }
      var query = request.QueryString;
      IEnumerable<Dictionary<string, object>> selected = rows;
      foreach (string key in query.AllKeys.Where(k => k != null && !PagingParameters.Contains(k, StringComparer.OrdinalIgnoreCase))) {
        string wanted = query[key];
        selected = selected.Where(r => r.ContainsKey(key) && string.Equals(Convert.ToString(r[key], CultureInfo.InvariantCulture), wanted, StringComparison.OrdinalIgnoreCase));
      }
      List<Dictionary<string, object>> all = selected.ToList();
      int size;
      if (!int.TryParse(query["pagesize"] ?? query["limit"], out size) || size <= 0) {
        Document(response, collection, all, format, null, null);
        return;
      }
      int start = 0;
      int value;
      if (int.TryParse(query["offset"], out value)) {
        start = value;
      } else if (int.TryParse(query["page"], out value)) {
        start = (value - 1) * size;
      } else if (!string.IsNullOrEmpty(query["pagetoken"])) {
        start = int.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(query["pagetoken"])), CultureInfo.InvariantCulture);
      }
      start = Math.Max(0, start);
      List<Dictionary<string, object>> page = all.Skip(start).Take(size).ToList();
      string token = null;
      string next = null;
      if (start + size < all.Count) {
        token = Convert.ToBase64String(Encoding.UTF8.GetBytes((start + size).ToString(CultureInfo.InvariantCulture)));
        var nextQuery = HttpUtility.ParseQueryString(request.Url.Query);
        nextQuery.Remove("offset");
        nextQuery.Remove("page");
        nextQuery["pagetoken"] = token;
        next = Url + request.Url.AbsolutePath.TrimStart('/') + "?" + nextQuery;
        response.AddHeader("Link", "<" + next + ">; rel=\"next\"");
      }
      Document(response, collection, page, format, token, next);
    }

    private void Document(HttpListenerResponse response, string collection, List<Dictionary<string, object>> rows, string format, string token, string next) {
      switch (format) {
        case "xml": {
          StringBuilder text = new StringBuilder();
          XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true });
          writer.WriteStartElement(collection);
          foreach (Dictionary<string, object> row in rows) {
            writer.WriteStartElement("row");
            foreach (KeyValuePair<string, object> field in row) {
              writer.WriteElementString(field.Key, Text(field.Value));
            }
            writer.WriteEndElement();
          }
          if (token != null) {
            writer.WriteElementString("next_page_token", token);
            writer.WriteElementString("next_page_url", next);
          }
          writer.WriteEndElement();
          writer.Flush();
          Send(response, 200, "application/xml", text.ToString());
          return;
        }
        case "csv": {
          List<string> columns = rows.SelectMany(r => r.Keys).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
          StringBuilder text = new StringBuilder();
          text.Append(string.Join(",", columns.Select(Csv))).Append("\r\n");
          foreach (Dictionary<string, object> row in rows) {
            text.Append(string.Join(",", columns.Select(c => Csv(row.ContainsKey(c) ? Text(row[c]) : "")))).Append("\r\n");
          }
          Send(response, 200, "text/csv", text.ToString());
          return;
        }
        default: {
          Dictionary<string, object> document = new Dictionary<string, object>();
          document[collection] = rows;
          if (token != null) {
            document["next_page_token"] = token;
            document["next_page_url"] = next;
          }
          Send(response, 200, "application/json", json.Serialize(document));
          return;
        }
      }
    }

    private void Token(HttpListenerResponse response, System.Collections.Specialized.NameValueCollection form, HttpListenerRequest request) {
      string clientId = form["client_id"];
      string clientSecret = form["client_secret"];
      string basic = request.Headers["Authorization"] ?? "";
      if (basic.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) {
        string[] pair = Encoding.UTF8.GetString(Convert.FromBase64String(basic.Substring(6).Trim())).Split(new[] { ':' }, 2);
        clientId = pair[0];
        clientSecret = pair.Length > 1 ? pair[1] : "";
      }
      if (clientId != ClientId || clientSecret != ClientSecret) {
        Send(response, 401, "application/json", "{\"error\":\"invalid_client\"}");
        return;
      }
      string grant = (form["grant_type"] ?? "").ToLowerInvariant();
      bool granted;
      lock (gate) {
        switch (grant) {
          case "authorization_code":
            // Only checks that the code was issued and not yet used. OAuth 2.0 also binds the code
            // to the client it was issued to and to the redirect_uri of the authorize call. This
            // grant compares neither.
            granted = codes.Remove(form["code"] ?? "");
            break;
          case "refresh_token":
            granted = refreshTokens.Remove(form["refresh_token"] ?? "");
            break;
          case "client_credentials":
            granted = true;
            break;
          case "password":
            granted = form["username"] == UserName && form["password"] == Password;
            break;
          default:
            Send(response, 400, "application/json", "{\"error\":\"unsupported_grant_type\"}");
            return;
        }
      }
      if (!granted) {
        Send(response, 400, "application/json", "{\"error\":\"invalid_grant\"}");
        return;
      }
      Dictionary<string, object> reply = new Dictionary<string, object>();
      reply["access_token"] = Issue(accessTokens, "at");
      reply["refresh_token"] = Issue(refreshTokens, "rt");
      reply["token_type"] = "Bearer";
      // expires_in is never enforced here: no access token is ever dropped, and a refresh grant
      // leaves the earlier access token valid. Under OAuth 2.0, an access token lapses after
      // expires_in seconds.
      reply["expires_in"] = 3600;
      Send(response, 200, "application/json", json.Serialize(reply));
    }

    private string Issue(HashSet<string> store, string prefix) {
      lock (gate) {
        string value = prefix + "-" + (++counter).ToString(CultureInfo.InvariantCulture) + "-" + Guid.NewGuid().ToString("N");
        store.Add(value);
        return value;
      }
    }

    private static string Text(object value) {
      return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private static string Csv(string value) {
      return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
    }

    private static void Send(HttpListenerResponse response, int status, string contentType, string text) {
      byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
      response.StatusCode = status;
      response.ContentType = contentType + "; charset=utf-8";
      if (status != 204) {
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
      }
      response.Close();
    }

    public void Dispose() {
      listener.Stop();
      listener.Close();
    }
  }
}
