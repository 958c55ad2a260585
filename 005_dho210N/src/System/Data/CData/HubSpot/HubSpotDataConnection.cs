using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using EvdeFen.Sql;
using HubSpotProvider;
using Newtonsoft.Json.Linq;
using Operation = HubSpotProvider.HubSpotApi.Operation;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// The HubSpot data connection. The stored procedures, and SELECT, INSERT, UPDATE and DELETE on
  /// the tables whose columns the part's column handler (FzH) gives (Contacts, Companies, Deals,
  /// Tickets), run through the part's own handlers (Run/Handle: the SELECT operation
  /// HubSpotSelectOperation with its reader Fzx, Fzs, LtL, the delete handler), as do those
  /// tables' columns and the table lists (FzE; LtQ for the HubSpotV3 schema). The rest runs here
  /// as calls on the addresses that HubSpotApi maps for each table (list with its paging and page
  /// size, read by id, create, update, delete, batch delete), with the tables and the other
  /// columns read from the CRM v3 object schemas and properties; conditions a request does not
  /// carry are checked on the rows read.
  /// Requests carry the API key as hapikey, or the OAuth token as a bearer token; they go through
  /// ProxyServer/ProxyPort when set, and SSLServerCert names the server certificate to accept.
  /// </summary>
  internal class HubSpotDataConnection : DataConnection {
    internal const string ApiBase = "https://api.hubapi.com";

    /// <summary>The v1/v2 tables and the CRM v3 object each one is described by.</summary>
    private static readonly string[][] Tables = new string[][] {
      new string[] { "Contacts", "contacts" }, new string[] { "Companies", "companies" },
      new string[] { "Deals", "deals" }, new string[] { "Tickets", "tickets" },
      new string[] { "Engagements", null }, new string[] { "Forms", null },
      new string[] { "Products", "products" }, new string[] { "LineItems", "line_items" },
      new string[] { "Blogs", null }, new string[] { "BlogPosts", null }, new string[] { "Files", null },
      new string[] { "Folders", null }, new string[] { "Pages", null }, new string[] { "Owners", null },
      new string[] { "Workflows", null }, new string[] { "ContactLists", null }, new string[] { "EmailCampaigns", null }
    };

    public HubSpotDataConnection(string uri) : base(uri) {
    }

    /// <summary>Opening sends nothing; each request then needs the API key or an OAuth access token.</summary>
    public override void Open() {
      IsOpen = true;
    }

    public override void TestConnection() {
      Request("GET", ApiBase + "/crm/v3/objects/contacts?limit=1", null);
    }

    // ---- HTTP ----

    internal JToken Request(string method, string url, JToken body) {
      string text = Send(method, url, body == null ? null : body.ToString(Newtonsoft.Json.Formatting.None), "application/json");
      return string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
    }

    /// <summary>
    /// Sends one request: the API key as hapikey when set (unless the address carries one), else
    /// the OAuth access token as a bearer token. A reply of 400 or more throws with its message.
    /// </summary>
    internal override string Send(string method, string url, byte[] body, string contentType) {
      string apiKey = GetConnectionProperty("APIKey");
      bool tokenAddress = url.StartsWith(ApiBase + "/oauth/", StringComparison.OrdinalIgnoreCase);
      if (!tokenAddress && string.IsNullOrEmpty(apiKey) && string.IsNullOrEmpty(GetConnectionProperty("OAuthAccessToken")) && !url.Contains("hapikey="))
        throw new CDataException(401, "All queries against HubSpot must be authenticated. Please consult the help for information on how to authenticate to HubSpot.", null);
      string address = url;
      if (!tokenAddress && !string.IsNullOrEmpty(apiKey) && !address.Contains("hapikey="))
        address += (address.Contains("?") ? "&" : "?") + "hapikey=" + Uri.EscapeDataString(apiKey);
      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
      request.Method = method;
      request.Timeout = ConnectionTimeout * 1000;
      if (!tokenAddress && string.IsNullOrEmpty(apiKey) && !address.Contains("hapikey="))
        request.Headers["Authorization"] = "Bearer " + GetConnectionProperty("OAuthAccessToken");
      string proxy = GetConnectionProperty("ProxyServer");
      if (!string.IsNullOrEmpty(proxy))
        request.Proxy = new WebProxy(proxy, GetConnectionPropertyInt("ProxyPort", 80));
      else if (!GetConnectionPropertyBool("ProxyAutoDetect", false))
        request.Proxy = null;
      request.ServerCertificateValidationCallback = AcceptCertificate;
      // Kept-alive connections are shared only between connections that accept the same
      // certificate, so a connection never rides on one another setting accepted.
      request.ConnectionGroupName = "hubspot|" + GetConnectionProperty("SSLServerCert");
      if (body != null) {
        byte[] bytes = body;
        request.ContentType = contentType ?? "application/json";
        request.ContentLength = bytes.Length;
        using (Stream upload = request.GetRequestStream())
          upload.Write(bytes, 0, bytes.Length);
      } else if (method == "POST" || method == "PUT") {
        request.ContentLength = 0;
      }
      Log(LogLevel.INFO, method + " " + url);
      HttpWebResponse response;
      try {
        response = (HttpWebResponse)request.GetResponse();
      } catch (WebException ex) {
        response = ex.Response as HttpWebResponse;
        if (response == null)
          throw;
      }
      using (response) {
        string text;
        using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
          text = reader.ReadToEnd();
        int status = (int)response.StatusCode;
        Status = status;
        lastResult = new Collections.Hashtable();
        lastResult["url"] = url;
        lastResult["method"] = method;
        lastResult["status"] = status;
        if (status >= 400) {
          JToken reply = null;
          try {
            reply = string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
          } catch (Newtonsoft.Json.JsonException) {
          }
          throw new CDataException(status, ErrorMessage(reply, status), null);
        }
        return text;
      }
    }

    /// <summary>The message of an error reply, read from HubSpotApi.ErrorMessagePaths.</summary>
    private static string ErrorMessage(JToken reply, int status) {
      foreach (string path in HubSpotApi.ErrorMessagePaths) {
        foreach (JToken found in Select(reply, path)) {
          if (found.Type == JTokenType.String)
            return "HTTP " + status + ": " + (string)found;
        }
      }
      return "HTTP " + status;
    }

    /// <summary>"*" accepts any certificate; otherwise the value is a certificate file or thumbprint.</summary>
    private bool AcceptCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) {
      if (errors == SslPolicyErrors.None)
        return true;
      string expected = GetConnectionProperty("SSLServerCert");
      if (string.IsNullOrEmpty(expected) || certificate == null)
        return false;
      if (expected == "*")
        return true;
      X509Certificate2 given = new X509Certificate2(certificate);
      if (File.Exists(expected))
        return new X509Certificate2(expected).Thumbprint == given.Thumbprint;
      return string.Equals(expected.Replace(" ", "").Replace(":", ""), given.Thumbprint, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Reads a "/json/a/b", "/json/*" or "/json/a/[]/b" path of a reply.</summary>
    internal static IEnumerable<JToken> Select(JToken root, string path) {
      List<JToken> current = new List<JToken>();
      if (root != null)
        current.Add(root);
      foreach (string step in path.Split('/').Where(s => s.Length > 0).Skip(1)) {
        List<JToken> next = new List<JToken>();
        foreach (JToken token in current) {
          if (step == "*" && token is JObject)
            next.AddRange(((JObject)token).Properties().Select(p => p.Value));
          else if (step == "[]" && token is JArray)
            next.AddRange((JArray)token);
          else if (token is JObject && ((JObject)token)[step] != null)
            next.Add(((JObject)token)[step]);
        }
        current = next;
      }
      return current;
    }

    // ---- SQL ----

    public override DataTable Execute(string sql, IDictionary<string, object> parameters) {
      SqlParser parser = new SqlParser(sql);
      if (parameters.Count > 0) {
        QueryParameterCollection bound = new QueryParameterCollection();
        foreach (KeyValuePair<string, object> p in parameters)
          bound.Add(new QueryParameter(p.Key, p.Value));
        parser.BindParameters(bound);
      }
      switch (parser.GetStatementType()) {
        case EvdeFen.Sql.StatementType.SELECT:
          return Query(parser);
        case EvdeFen.Sql.StatementType.INSERT:
          return Insert(parser);
        case EvdeFen.Sql.StatementType.UPDATE:
          return Update(parser);
        case EvdeFen.Sql.StatementType.DELETE:
          return Delete(parser);
        case EvdeFen.Sql.StatementType.EXEC:
          return Procedure(parser);
        default:
          throw new CDataException(400, "The statement is not supported: " + sql, null);
      }
    }

    private static string TableName(string table) {
      foreach (string[] t in Tables)
        if (string.Equals(t[0], table, StringComparison.OrdinalIgnoreCase))
          return t[0];
      return table;
    }

    private static Operation For(string verb, string table) {
      Operation op = HubSpotApi.ForTable(verb, TableName(table));
      if (op == Operation.None)
        throw new CDataException(400, "The table " + table + " does not support " + verb.ToUpperInvariant() + ".", null);
      return op;
    }

    /// <summary>The id column of a table: "Id" or the v1 name (VID for contacts).</summary>
    private static bool IsIdColumn(string name) {
      return string.Equals(name, "Id", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "VID", StringComparison.OrdinalIgnoreCase);
    }

    private static object Value(SqlExpression e) {
      SqlValue v = e.Evaluate();
      return v == null || v.IsNull() ? null : v.GetOriginalValue();
    }

    /// <summary>The values of "Id = x" or "Id IN (...)" at the top of a WHERE of ANDs; null when there is none.</summary>
    private static List<string> IdsOf(SqlConditionNode node) {
      SqlCriteria c = node as SqlCriteria;
      if (c != null && c.GetLeft() is SqlColumn && IsIdColumn(((SqlColumn)c.GetLeft()).GetColumnName())) {
        if (c.GetOperator() == ComparisonType.EQUAL)
          return new List<string> { Convert.ToString(Value(c.GetRight()), Globalization.CultureInfo.InvariantCulture) };
        if (c.GetOperator() == ComparisonType.IN && c.GetRight() is SqlExpressionList)
          return ((SqlExpressionList)c.GetRight()).GetExprList().Select(x => Convert.ToString(Value(x), Globalization.CultureInfo.InvariantCulture)).ToList();
      }
      SqlCondition and = node as SqlCondition;
      if (and != null && and.GetLogicOp() == SqlLogicalOperator.And)
        return IdsOf(and.GetLeft()) ?? IdsOf(and.GetRight());
      return null;
    }

    /// <summary>The "column = value" comparisons (other than the id) at the top of a WHERE of ANDs.</summary>
    private static List<KeyValuePair<string, string>> EqualsOf(SqlConditionNode node) {
      List<KeyValuePair<string, string>> found = new List<KeyValuePair<string, string>>();
      SqlCriteria c = node as SqlCriteria;
      if (c != null && c.GetLeft() is SqlColumn && c.GetOperator() == ComparisonType.EQUAL && !IsIdColumn(((SqlColumn)c.GetLeft()).GetColumnName())) {
        object value = Value(c.GetRight());
        if (value != null)
          found.Add(new KeyValuePair<string, string>(((SqlColumn)c.GetLeft()).GetColumnName(), Convert.ToString(value, Globalization.CultureInfo.InvariantCulture)));
      }
      SqlCondition and = node as SqlCondition;
      if (and != null && and.GetLogicOp() == SqlLogicalOperator.And) {
        found.AddRange(EqualsOf(and.GetLeft()));
        found.AddRange(EqualsOf(and.GetRight()));
      }
      return found;
    }

    /// <summary>Whether a row meets the WHERE (comparisons joined by AND/OR, compared as text or numbers).</summary>
    private static bool Matches(DataRow row, SqlConditionNode node) {
      if (node == null)
        return true;
      SqlCondition cond = node as SqlCondition;
      if (cond != null)
        return cond.GetLogicOp() == SqlLogicalOperator.And ? Matches(row, cond.GetLeft()) && Matches(row, cond.GetRight()) : Matches(row, cond.GetLeft()) || Matches(row, cond.GetRight());
      SqlCriteria c = node as SqlCriteria;
      if (c == null || !(c.GetLeft() is SqlColumn))
        return true;
      string column = ((SqlColumn)c.GetLeft()).GetColumnName();
      object have = row.Table.Columns.Contains(column) ? row[column] : null;
      string text = have == null || have == DBNull.Value ? null : Convert.ToString(have, Globalization.CultureInfo.InvariantCulture);
      if (c.GetOperator() == ComparisonType.IS_NULL || c.GetOperator() == ComparisonType.IS)
        return text == null;
      if (c.GetOperator() == ComparisonType.IS_NOT_NULL || c.GetOperator() == ComparisonType.IS_NOT)
        return text != null;
      if (c.GetOperator() == ComparisonType.IN || c.GetOperator() == ComparisonType.NOT_IN) {
        bool found = ((SqlExpressionList)c.GetRight()).GetExprList().Any(x => string.Equals(Convert.ToString(Value(x), Globalization.CultureInfo.InvariantCulture), text, StringComparison.OrdinalIgnoreCase));
        return c.GetOperator() == ComparisonType.IN ? found : !found;
      }
      string want = Convert.ToString(Value(c.GetRight()), Globalization.CultureInfo.InvariantCulture);
      if (text == null)
        return false;
      if (c.GetOperator() == ComparisonType.LIKE)
        return Text.RegularExpressions.Regex.IsMatch(text, "^" + Text.RegularExpressions.Regex.Escape(want).Replace("%", ".*").Replace("_", ".") + "$", Text.RegularExpressions.RegexOptions.IgnoreCase);
      double a, b;
      int cmp = double.TryParse(text, Globalization.NumberStyles.Any, Globalization.CultureInfo.InvariantCulture, out a) && double.TryParse(want, Globalization.NumberStyles.Any, Globalization.CultureInfo.InvariantCulture, out b)
        ? a.CompareTo(b) : string.Compare(text, want, StringComparison.OrdinalIgnoreCase);
      switch (c.GetOperator()) {
        case ComparisonType.EQUAL: return cmp == 0;
        case ComparisonType.NOT_EQUAL: return cmp != 0;
        case ComparisonType.BIGGER: return cmp > 0;
        case ComparisonType.BIGGER_EQUAL: return cmp >= 0;
        case ComparisonType.SMALLER: return cmp < 0;
        case ComparisonType.SMALLER_EQUAL: return cmp <= 0;
        default: return true;
      }
    }

    /// <summary>
    /// The objectTypeId of a custom object table (by its name or plural label in
    /// /crm-object-schemas/v3/schemas), or null when the table is not one.
    /// </summary>
    private string CustomObject(string table) {
      if (HubSpotApi.ForTable("Select", TableName(table)) != Operation.None)
        return null;
      JToken reply = Request("GET", ApiBase + "/crm-object-schemas/v3/schemas", null);
      foreach (JToken schema in Select(reply, "/json/results/[]")) {
        string name = (string)schema["name"];
        string plural = (string)schema.SelectToken("labels.plural");
        if (string.Equals(name, table, StringComparison.OrdinalIgnoreCase) || string.Equals(plural, table, StringComparison.OrdinalIgnoreCase))
          return (string)schema["objectTypeId"] ?? name;
      }
      return null;
    }

    /// <summary>A custom object's records from /crm/v3/objects/{type}, page by page with limit and the after cursor.</summary>
    private void ReadObjects(string objectType, int limit, List<JObject> records) {
      int pageSize = GetConnectionPropertyInt("Pagesize", 100);
      string after = null;
      while (true) {
        StringBuilder address = new StringBuilder(ApiBase + "/crm/v3/objects/" + Uri.EscapeDataString(objectType));
        Append(address, "limit", (pageSize > 0 ? Math.Min(pageSize, 100) : 100).ToString());
        if (after != null)
          Append(address, "after", after);
        JToken reply = Request("GET", address.ToString(), null);
        foreach (JToken row in Select(reply, "/json/results/[]"))
          records.Add((JObject)row);
        after = (string)reply.SelectToken("paging.next.after");
        if (after == null || (limit >= 0 && records.Count >= limit))
          return;
      }
    }

    private DataTable Query(SqlParser parser) {
      SqlQueryStatement select = parser.GetSelect();
      string table = select.GetTableName();
      string custom = CustomObject(table);
      if (custom != null)
        return QueryObjects(select, custom);
      DataTable result;
      if (DescribedByHandler.Contains(TableName(table))) {
        result = Selected(parser, table);
      } else {
        Operation list = For("Select", table);
        List<JObject> records = new List<JObject>();
        List<string> ids = IdsOf(select.GetCriteria());
        Operation byId = HubSpotApi.ForTable("Select", TableName(table), true);
        if (ids != null && byId != Operation.None) {
          // WHERE Id = x / Id IN (...): each row is read at its own address instead of the listing.
          foreach (string id in ids) {
            string url = HubSpotApi.GetUrl(byId);
            url = url.Contains("{0}") ? string.Format(url, Uri.EscapeDataString(id)) : url.TrimEnd('/') + "/" + Uri.EscapeDataString(id) + HubSpotApi.GetUrlSuffix(byId);
            try {
              JToken reply = Request("GET", url, null);
              if (reply is JObject)
                records.Add((JObject)reply);
            } catch (CDataException ex) when (ex.ErrorCode == 404) {
            }
          }
        } else {
          ReadPages(list, select.GetLimit(), records);
        }
        result = Rows(table, records);
      }
      // The conditions the request did not carry are checked on the rows read.
      SqlConditionNode where = select.GetCriteria();
      foreach (DataRow row in result.Rows.Cast<DataRow>().ToList())
        if (!Matches(row, where))
          row.Delete();
      result.AcceptChanges();
      int limit = select.GetLimit();
      while (limit >= 0 && result.Rows.Count > limit)
        result.Rows.RemoveAt(result.Rows.Count - 1);
      return Project(result, select.GetColumns());
    }

    /// <summary>
    /// The rows of a table the column handler describes, read by the part's SELECT operation
    /// (HubSpotSelectOperation, Fzx), in the handler's columns: one call per page of rows, the
    /// next call resuming from the "rows@next" state the last row of a page carries.
    /// </summary>
    private DataTable Selected(SqlParser parser, string table) {
      ColumnInfo[] columns = dho210N.gg.X(this, TableName(table)).I();
      DataTable result = new DataTable(TableName(table));
      foreach (ColumnInfo c in columns)
        result.Columns.Add(c.GetColumnName(), typeof(string));
      string next = null;
      while (true) {
        dho210N.FPF input = TableInput(table);
        if (next != null)
          input.jB("rows@next", next);
        string state = null;
        foreach (EvdeFen.Script.ScriptItem item in Run(new dho210N.HubSpotSelectOperation(), parser, input)) {
          if (item.GetAttrCount("rows@next") > 0)
            state = item.GetAttr("rows@next");
          DataRow row = result.NewRow();
          foreach (ColumnInfo c in columns)
            row[c.GetColumnName()] = (object)item.GetAttr(c.GetColumnName()) ?? DBNull.Value;
          result.Rows.Add(row);
        }
        if (string.IsNullOrEmpty(state) || state == next)
          return result;
        next = state;
      }
    }

    /// <summary>
    /// The custom object records that meet "column = value" comparisons, from the CRM v3 search
    /// (one filter group of EQ filters), page by page with the after cursor.
    /// </summary>
    private void SearchObjects(string objectType, List<KeyValuePair<string, string>> equals, int limit, List<JObject> records) {
      JArray filters = new JArray();
      foreach (KeyValuePair<string, string> e in equals)
        filters.Add(new JObject { ["propertyName"] = e.Key, ["operator"] = "EQ", ["value"] = e.Value });
      string after = null;
      while (true) {
        JObject body = new JObject { ["filterGroups"] = new JArray(new JObject { ["filters"] = filters }), ["limit"] = 100 };
        if (after != null)
          body["after"] = after;
        JToken reply = Request("POST", ApiBase + "/crm/v3/objects/" + Uri.EscapeDataString(objectType) + "/search", body);
        foreach (JToken row in Select(reply, "/json/results/[]"))
          records.Add((JObject)row);
        after = (string)reply.SelectToken("paging.next.after");
        if (after == null || (limit >= 0 && records.Count >= limit))
          return;
      }
    }

    private DataTable QueryObjects(SqlQueryStatement select, string objectType) {
      List<JObject> records = new List<JObject>();
      List<string> ids = IdsOf(select.GetCriteria());
      int limit = select.GetLimit();
      if (ids != null) {
        foreach (string id in ids) {
          try {
            records.Add((JObject)Request("GET", ApiBase + "/crm/v3/objects/" + Uri.EscapeDataString(objectType) + "/" + Uri.EscapeDataString(id), null));
          } catch (CDataException ex) when (ex.ErrorCode == 404) {
          }
        }
      } else if (EqualsOf(select.GetCriteria()).Count > 0) {
        SearchObjects(objectType, EqualsOf(select.GetCriteria()), limit, records);
      } else {
        ReadObjects(objectType, limit, records);
      }
      DataTable result = Rows(select.GetTableName(), records);
      SqlConditionNode where = select.GetCriteria();
      foreach (DataRow row in result.Rows.Cast<DataRow>().ToList())
        if (!Matches(row, where))
          row.Delete();
      result.AcceptChanges();
      while (limit >= 0 && result.Rows.Count > limit)
        result.Rows.RemoveAt(result.Rows.Count - 1);
      return Project(result, select.GetColumns());
    }

    /// <summary>Reads the listing page by page: the page size in the limit parameter, the paging parameter from the last reply.</summary>
    private void ReadPages(Operation op, int limit, List<JObject> records, params string[] parameters) {
      string url = HubSpotApi.GetUrl(op) + HubSpotApi.GetUrlSuffix(op);
      StringBuilder fixedPart = new StringBuilder(url);
      for (int i = 0; i + 1 < parameters.Length; i += 2)
        Append(fixedPart, parameters[i], parameters[i + 1]);
      url = fixedPart.ToString();
      string pageParameter = HubSpotApi.GetPagingParameter(op);
      int pageSize = HubSpotApi.GetPageSize(op);
      int configured = GetConnectionPropertyInt("Pagesize", -1);
      if (configured > 0 && pageSize > 0)
        pageSize = Math.Min(pageSize, configured);
      string limitParameter = HubSpotApi.GetLimitParameter(op);
      string offset = null;
      while (true) {
        StringBuilder address = new StringBuilder(url);
        if (pageSize > 0 && limitParameter.Length > 0)
          Append(address, limitParameter, pageSize.ToString());
        if (offset != null)
          Append(address, pageParameter, offset);
        JToken reply = Request("GET", address.ToString(), null);
        foreach (JToken row in Rows(reply, HubSpotApi.GetDataPath(op), TableName(HubSpotApi.TableOf(op))))
          if (row is JObject)
            records.Add((JObject)row);
        if (limit >= 0 && records.Count >= limit)
          return;
        offset = NextOffset(reply, pageParameter);
        if (offset == null || pageParameter.Length == 0)
          return;
      }
    }

    private static void Append(StringBuilder address, string name, string value) {
      address.Append(address.ToString().Contains("?") ? "&" : "?").Append(name).Append('=').Append(Uri.EscapeDataString(value));
    }

    /// <summary>The rows of a reply at the data path; a "/json" root that is an object holds them in its array member.</summary>
    private static IEnumerable<JToken> Rows(JToken reply, string dataPath, string table) {
      foreach (JToken found in Select(reply, dataPath)) {
        if (found is JArray) {
          foreach (JToken row in (JArray)found)
            yield return row;
        } else if (found is JObject && dataPath == "/json") {
          JObject o = (JObject)found;
          JArray rows = (o[table.ToLowerInvariant()] ?? o["objects"] ?? o["results"]) as JArray;
          if (rows == null)
            rows = o.Properties().Select(p => p.Value).OfType<JArray>().FirstOrDefault();
          if (rows != null)
            foreach (JToken row in rows)
              yield return row;
          else
            yield return o;
        } else {
          yield return found;
        }
      }
    }

    /// <summary>The next page's value of the paging parameter, or null when the reply says there is no more.</summary>
    private static string NextOffset(JToken reply, string pageParameter) {
      JObject o = reply as JObject;
      if (o == null)
        return null;
      JToken more = o["has-more"] ?? o["hasMore"];
      if (more != null && !(bool)more)
        return null;
      JToken next = pageParameter == "vidOffset" ? o["vid-offset"] : pageParameter == "after" ? o.SelectToken("paging.next.after") : o["offset"];
      return next == null || more == null && pageParameter != "after" ? null : (string)next;
    }

    /// <summary>One row per record: its scalar members and its properties (v1/v2 {"value": ...} or v3 plain values).</summary>
    private static DataTable Rows(string table, List<JObject> records) {
      DataTable result = new DataTable(TableName(table));
      List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
      foreach (JObject record in records) {
        Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (JProperty p in record.Properties()) {
          if (p.Name == "properties" && p.Value is JObject) {
            foreach (JProperty prop in ((JObject)p.Value).Properties()) {
              JToken v = prop.Value is JObject ? ((JObject)prop.Value)["value"] : prop.Value;
              row[prop.Name] = v is JValue ? ((JValue)v).Value : v == null ? null : v.ToString(Newtonsoft.Json.Formatting.None);
            }
          } else if (p.Value is JValue) {
            Put(row, p.Name, ((JValue)p.Value).Value);
          } else if (p.Value is JObject) {
            // A nested object (an engagement's "engagement" and "metadata") gives its plain members.
            foreach (JProperty inner in ((JObject)p.Value).Properties())
              if (inner.Value is JValue && !row.ContainsKey(inner.Name))
                Put(row, inner.Name, ((JValue)inner.Value).Value);
          }
        }
        rows.Add(row);
      }
      foreach (Dictionary<string, object> row in rows)
        foreach (string name in row.Keys)
          if (!result.Columns.Contains(name))
            result.Columns.Add(name, typeof(string));
      if (!result.Columns.Contains("Id"))
        result.Columns.Add("Id", typeof(string));
      result.Columns["Id"].SetOrdinal(0);
      foreach (Dictionary<string, object> row in rows) {
        DataRow r = result.NewRow();
        foreach (KeyValuePair<string, object> kv in row)
          r[kv.Key] = kv.Value == null ? (object)DBNull.Value : Convert.ToString(kv.Value, Globalization.CultureInfo.InvariantCulture);
        result.Rows.Add(r);
      }
      return result;
    }

    /// <summary>The id members of the v1/v2 replies (vid, companyId, dealId, objectId, guid, id) become the Id column.</summary>
    private static void Put(Dictionary<string, object> row, string name, object value) {
      bool id = name == "vid" || name == "companyId" || name == "dealId" || name == "objectId" || name == "guid" || string.Equals(name, "id", StringComparison.OrdinalIgnoreCase);
      if (id) {
        if (!row.ContainsKey("Id") || row["Id"] == null)
          row["Id"] = value;
      } else {
        row[name] = value;
      }
    }

    private static DataTable Project(DataTable rows, SqlCollection<SqlColumn> columns) {
      List<SqlColumn> named = new List<SqlColumn>();
      foreach (SqlColumn c in columns)
        if (!(c is SqlWildcardColumn))
          named.Add(c);
      if (named.Count == 0)
        return rows;
      DataTable result = new DataTable(rows.TableName);
      foreach (SqlColumn c in named)
        result.Columns.Add(c.GetAlias(), typeof(string));
      foreach (DataRow row in rows.Rows) {
        DataRow r = result.NewRow();
        for (int i = 0; i < named.Count; i++) {
          string name = named[i].GetColumnName();
          r[i] = rows.Columns.Contains(name) ? row[name] : DBNull.Value;
        }
        result.Rows.Add(r);
      }
      return result;
    }

    /// <summary>
    /// The body of a create or update: v1 contacts send {"properties":[{"property","value"}]},
    /// tickets a bare [{"name","value"}] array, the others {"properties":[{"name","value"}]}.
    /// </summary>
    private static JToken Body(string table, IEnumerable<KeyValuePair<string, object>> values) {
      string t = TableName(table);
      string nameKey = t == "Contacts" ? "property" : "name";
      JArray props = new JArray();
      foreach (KeyValuePair<string, object> kv in values)
        if (!IsIdColumn(kv.Key))
          props.Add(new JObject(new JProperty(nameKey, kv.Key), new JProperty("value", kv.Value == null ? null : Convert.ToString(kv.Value, Globalization.CultureInfo.InvariantCulture))));
      if (t == "Tickets")
        return props;
      return new JObject(new JProperty("properties", props));
    }

    private static DataTable Affected(int count, string id) {
      DataTable result = new DataTable();
      result.Columns.Add("Id", typeof(string));
      if (id != null)
        result.Rows.Add(id);
      result.ExtendedProperties["RecordsAffected"] = count;
      return result;
    }

    private static string IdOf(JToken reply) {
      JObject o = reply as JObject;
      if (o == null)
        return null;
      JToken id = o["vid"] ?? o["companyId"] ?? o["dealId"] ?? o["objectId"] ?? o["id"] ?? o["guid"] ?? o.SelectToken("engagement.id");
      return id == null ? null : Convert.ToString(((JValue)id).Value, Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The CRM v3 body of a custom object record: {"properties": {name: value}}.</summary>
    private static JToken ObjectBody(IEnumerable<KeyValuePair<string, object>> values) {
      JObject properties = new JObject();
      foreach (KeyValuePair<string, object> kv in values)
        if (!IsIdColumn(kv.Key))
          properties[kv.Key] = kv.Value == null ? null : Convert.ToString(kv.Value, Globalization.CultureInfo.InvariantCulture);
      return new JObject(new JProperty("properties", properties));
    }

    /// <summary>
    /// The records of the tables the column handler describes (Contacts, Companies, Deals,
    /// Tickets) go through the part's insert handler (Fzs), which builds the body from those
    /// columns; a custom object's record goes to its CRM v3 object address, the other tables'
    /// to their insert address.
    /// </summary>
    private DataTable Insert(SqlParser parser) {
      SqlInsertStatement insert = parser.GetInsert();
      string table = insert.GetTableName();
      string custom = CustomObject(table);
      if (custom == null && DescribedByHandler.Contains(TableName(table)))
        return Handle(new dho210N.Fzs(), parser, table, TableInput(table));
      List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
      SqlExpression[] row = insert.GetValues().Get(0);
      int i = 0;
      foreach (SqlColumn c in insert.GetColumns())
        values.Add(new KeyValuePair<string, object>(c.GetColumnName(), Value(row[i++])));
      if (custom != null)
        return Affected(1, IdOf(Request("POST", ApiBase + "/crm/v3/objects/" + Uri.EscapeDataString(custom), ObjectBody(values))));
      return Affected(1, IdOf(Request("POST", HubSpotApi.GetUrl(For("Insert", table)), Body(table, values))));
    }

    private string ItemUrl(Operation op, string id) {
      string url = HubSpotApi.GetUrl(op).TrimEnd('/') + "/" + Uri.EscapeDataString(id);
      return op == Operation.UpdateContacts ? url + "/profile" : url;
    }

    private List<string> RequireIds(SqlConditionNode where, string verb) {
      List<string> ids = IdsOf(where);
      if (ids == null)
        throw new CDataException(400, verb + " needs the Id of the record in the WHERE clause (Id = value or Id IN (...)).", null);
      return ids;
    }

    /// <summary>
    /// The records of the tables the column handler describes are updated through the part's
    /// update handler (LtL), which reads the record's key from the WHERE; a custom object's at its
    /// CRM v3 object address, the other tables' at their record address (Id in the WHERE).
    /// </summary>
    private DataTable Update(SqlParser parser) {
      SqlUpdateStatement update = parser.GetUpdate();
      string table = update.GetTableName();
      string custom = CustomObject(table);
      if (custom == null && DescribedByHandler.Contains(TableName(table)))
        return Handle(new dho210N.LtL(), parser, table, TableInput(table));
      List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
      foreach (SqlColumn c in update.GetColumns())
        values.Add(new KeyValuePair<string, object>(c.GetColumnName(), Value(c.GetValueExpr())));
      List<string> ids = RequireIds(update.GetCriteria(), "UPDATE");
      if (custom != null) {
        foreach (string id in ids)
          Request("PATCH", ApiBase + "/crm/v3/objects/" + Uri.EscapeDataString(custom) + "/" + Uri.EscapeDataString(id), ObjectBody(values));
        return Affected(ids.Count, null);
      }
      Operation op = For("Update", table);
      // v1 contacts take updates by POST; the v2 and CRM object addresses by PUT.
      string method = op == Operation.UpdateContacts ? "POST" : "PUT";
      foreach (string id in ids)
        Request(method, ItemUrl(op, id), Body(table, values));
      return Affected(ids.Count, null);
    }

    /// <summary>
    /// Several ids of a CRM object table go in one batch-delete call and a custom object's
    /// records to its CRM v3 object address; the records of the tables the column handler
    /// describes go through the part's delete handler (HubSpotDeleteOperationResultHandler),
    /// which reads the record's key from the WHERE; the other tables' to their record address.
    /// </summary>
    private DataTable Delete(SqlParser parser) {
      SqlDeleteStatement delete = parser.GetDelete();
      string table = delete.GetTableName();
      List<string> ids = IdsOf(delete.GetCriteria());
      string custom = CustomObject(table);
      if (custom != null) {
        ids = RequireIds(delete.GetCriteria(), "DELETE");
        foreach (string id in ids)
          Request("DELETE", ApiBase + "/crm/v3/objects/" + Uri.EscapeDataString(custom) + "/" + Uri.EscapeDataString(id), null);
        return Affected(ids.Count, null);
      }
      Operation op = HubSpotApi.ForTable("Delete", TableName(table));
      Operation batch = HubSpotApi.ForTable("Delete", TableName(table) + "Batch");
      string batchUrl = batch != Operation.None ? HubSpotApi.GetUrl(batch) : op != Operation.None ? HubSpotApi.BatchDeleteUrl(op) : null;
      bool batchDelete = ids != null && ids.Count > 1 && batchUrl != null;
      if (!batchDelete && DescribedByHandler.Contains(TableName(table)))
        return Handle(new dho210N.HubSpotDeleteOperationResultHandler(), parser, table, TableInput(table));
      ids = RequireIds(delete.GetCriteria(), "DELETE");
      if (batchDelete) {
        // Several ids go in one batch-delete call of the CRM objects.
        JArray list = new JArray();
        foreach (string id in ids)
          list.Add(long.Parse(id));
        Request("POST", batchUrl, new JObject(new JProperty("ids", list)));
      } else {
        foreach (string id in ids)
          Request("DELETE", ItemUrl(For("Delete", table), id), null);
      }
      return Affected(ids.Count, null);
    }

    // ---- stored procedures ----

    /// <summary>The procedures that HubSpotSpecialCommandsHandler serves; HubSpotOperationDispatcher serves the others.</summary>
    private static readonly string[] SpecialCommands = {
      "GetEcommerceTriggerURI", "SetEcommerceTriggerURI", "InsertEngagement", "ImportEcommercePages", "SendSyncMessages",
      "CheckObjectSyncStatus", "GetTotalCountFromRecent", "UpdateWorkflowContacts"
    };

    /// <summary>
    /// Runs a stored procedure through the part's handlers: the arguments and operationName in the
    /// input item, this connection as the context's "connection", the pushed rows as the result.
    /// </summary>
    private DataTable Procedure(SqlParser parser) {
      SqlExecStatement exec = parser.GetExec();
      string name = exec.GetProcedureName();
      dho210N.FPF input = new dho210N.FPF();
      foreach (SqlColumn argument in exec.GetColumns()) {
        object value = Value(argument.GetValueExpr());
        input.SetAttr(argument.GetColumnName(), value == null ? null : Convert.ToString(value, Globalization.CultureInfo.InvariantCulture));
      }
      input.SetAttr("operationName", name);
      object handler = SpecialCommands.Any(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase))
        ? (object)new dho210N.HubSpotSpecialCommandsHandler() : new dho210N.HubSpotOperationDispatcher();
      return Handle(handler, parser, name, input);
    }

    private static dho210N.FPF TableInput(string table) {
      dho210N.FPF input = new dho210N.FPF();
      input.jB("tablename", table);
      return input;
    }

    /// <summary>
    /// Runs one of the part's handlers on a call: this connection as the context's "connection",
    /// the parsed statement as its "query", the table in the input item; the rows it pushes are
    /// the result, and the count it records ("affectedrows") the rows affected.
    /// </summary>
    private DataTable Handle(object handler, SqlParser parser, string table, dho210N.FPF input) {
      dho210N.FaC context;
      List<EvdeFen.Script.ScriptItem> rows = Run(handler, parser, input, out context);
      // A row that reports "@affectedrows" (LtL, the delete handler) gives a count, not a record.
      int reported = 0;
      bool counted = false;
      foreach (EvdeFen.Script.ScriptItem row in rows.ToArray()) {
        int n;
        if (row.GetAttrCount("@affectedrows") > 0 && int.TryParse(row.GetAttr("@affectedrows"), out n)) {
          reported += n;
          counted = true;
          rows.Remove(row);
        }
      }
      DataTable result = new DataTable(table);
      foreach (EvdeFen.Script.ScriptItem row in rows)
        foreach (string attr in row.ListAttrs())
          if (!result.Columns.Contains(attr))
            result.Columns.Add(attr, typeof(string));
      foreach (EvdeFen.Script.ScriptItem row in rows) {
        DataRow r = result.NewRow();
        foreach (string attr in row.ListAttrs())
          r[attr] = (object)row.GetAttr(attr) ?? DBNull.Value;
        result.Rows.Add(r);
      }
      object affected = context.BW("affectedrows");
      if (counted)
        result.ExtendedProperties["RecordsAffected"] = reported;
      else if (affected is int)
        result.ExtendedProperties["RecordsAffected"] = (int)affected;
      return result;
    }

    private List<EvdeFen.Script.ScriptItem> Run(object handler, SqlParser parser, dho210N.FPF input) {
      dho210N.FaC context;
      return Run(handler, parser, input, out context);
    }

    /// <summary>Runs a handler in a context of its own and gives the rows it pushes.</summary>
    private List<EvdeFen.Script.ScriptItem> Run(object handler, SqlParser parser, dho210N.FPF input, out dho210N.FaC context) {
      context = new dho210N.FaC();
      context.SetObject("connection", this);
      context.SetObject("query", parser);
      List<EvdeFen.Script.ScriptItem> rows = new List<EvdeFen.Script.ScriptItem>();
      context.SetSink(rows.Add);
      context.Qd(handler, input);
      return rows;
    }

    // ---- schema ----

    public override DataTable GetSchema(string collection, string[] restrictions) {
      if (string.Equals(collection, DSMetaDataCollections.TABLES, StringComparison.OrdinalIgnoreCase))
        return TablesSchema();
      if (string.Equals(collection, DSMetaDataCollections.COLUMNS, StringComparison.OrdinalIgnoreCase))
        return ColumnsSchema(restrictions != null && restrictions.Length > 2 ? restrictions[2] : null);
      DataTable names = new DataTable(DSMetaDataCollections.COLLECTION_NAME);
      names.Columns.Add("CollectionName", typeof(string));
      names.Rows.Add(DSMetaDataCollections.COLLECTION_NAME);
      names.Rows.Add(DSMetaDataCollections.TABLES);
      names.Rows.Add(DSMetaDataCollections.COLUMNS);
      if (collection == null || string.Equals(collection, DSMetaDataCollections.COLLECTION_NAME, StringComparison.OrdinalIgnoreCase))
        return names;
      throw new ArgumentException("The collection " + collection + " is not supported.");
    }

    /// <summary>
    /// The shared columns of custom and static tables, read from SharedColumnsInternal.rsd in the
    /// Location folder when it holds one, else from the copy beside the assembly.
    /// </summary>
    private List<EvdeFen.Script.ScriptInfoField> SharedColumns() {
      string folder = GetConnectionProperty("Location");
      string file = string.IsNullOrEmpty(folder) ? null : Path.Combine(Environment.ExpandEnvironmentVariables(folder), "SharedColumnsInternal.rsd");
      if (file == null || !File.Exists(file))
        file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(HubSpotDataConnection).Assembly.CodeBase).LocalPath), "SharedColumnsInternal.rsd");
      return EvdeFen.Script.ScriptDocument.Parse("SharedColumnsInternal", File.ReadAllText(file)).Info.Attrs;
    }

    /// <summary>
    /// The tables of the connection's schema. HubSpotV3: those the part's v3 table lister (LtQ)
    /// gives, the standard CRM objects and the custom objects of /crm-object-schemas/v3/schemas.
    /// HubSpot: those of the part's table lister (FzE), then the other mapped tables, then the
    /// custom objects.
    /// </summary>
    private DataTable TablesSchema() {
      DataTable result = new DataTable(DSMetaDataCollections.TABLES);
      result.Columns.Add("TABLE_CATALOG", typeof(string));
      result.Columns.Add("TABLE_SCHEMA", typeof(string));
      result.Columns.Add("TABLE_NAME", typeof(string));
      result.Columns.Add("TABLE_TYPE", typeof(string));
      bool v3 = string.Equals(GetSchemaName(), "HubSpotV3", StringComparison.OrdinalIgnoreCase);
      DataTable listed = Handle(v3 ? (object)new dho210N.LtQ() : new dho210N.FzE(), null, DSMetaDataCollections.TABLES, new dho210N.FPF());
      string nameColumn = v3 ? "TableName" : "tablename";
      HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      foreach (DataRow row in listed.Rows)
        if (names.Add((string)row[nameColumn]))
          result.Rows.Add(HubSpotDriverInfo.dataSource, GetSchemaName(), (string)row[nameColumn], "TABLE");
      if (v3)
        return result;
      foreach (string[] t in Tables)
        if (names.Add(t[0]))
          result.Rows.Add(HubSpotDriverInfo.dataSource, "HubSpot", t[0], "TABLE");
      JToken reply = Request("GET", ApiBase + "/crm-object-schemas/v3/schemas", null);
      foreach (JToken schema in Select(reply, "/json/results/[]")) {
        string name = (string)(schema["name"] ?? schema["labels"]?["plural"]);
        if (name != null)
          result.Rows.Add(HubSpotDriverInfo.dataSource, "HubSpot", name, "TABLE");
      }
      return result;
    }

    private dho210N.waV v3Tables;

    /// <summary>
    /// The tables of the CRM v3 schema, as the part's v3 table lister (LtQ) gives them, each with
    /// the values it records (table type, internal name, endpoints...) as extra information.
    /// </summary>
    internal override dho210N.waV D(string catalog, string schema, string table, bool refresh) {
      if (v3Tables != null && !refresh)
        return v3Tables;
      dho210N.waV tables = new dho210N.waV();
      foreach (EvdeFen.Script.ScriptItem row in Run(new dho210N.LtQ(), null, new dho210N.FPF())) {
        List<string> extras = new List<string>();
        foreach (string attr in row.ListAttrs()) {
          if (attr == "TableName" || attr == "BaseSchemaName" || attr == "BaseCatalogName" || attr == "TableType" || attr == "Description")
            continue;
          extras.Add(attr);
          extras.Add(row.GetAttr(attr));
        }
        tables.I(new TableInfo(catalog, schema, row.GetAttr("TableName"), "TABLE", null, row.GetAttr("Description"), false, extras));
      }
      v3Tables = tables;
      return tables;
    }

    /// <summary>The columns of a table as column records: the column handler's, else from the Columns schema (types as DbType).</summary>
    public override ColumnInfo[] GetColumns(string catalog, string schema, string table) {
      if (table != null && DescribedByHandler.Contains(TableName(table)))
        return dho210N.gg.X(this, TableName(table)).I();
      List<ColumnInfo> columns = new List<ColumnInfo>();
      int ordinal = 0;
      foreach (DataRow row in ColumnsSchema(table).Rows) {
        int type;
        switch (((string)row["DATA_TYPE"] ?? "").ToLowerInvariant()) {
          case "number": case "decimal": type = (int)DbType.Decimal; break;
          case "datetime": case "date": type = (int)DbType.DateTime; break;
          case "bool": case "boolean": case "booleancheckbox": type = (int)DbType.Boolean; break;
          default: type = (int)DbType.String; break;
        }
        columns.Add(new ColumnInfo(ordinal++, catalog, schema, table, (string)row["COLUMN_NAME"], type, type, 0, 0, 0, false, false, false, true, false,
          (bool)row["IS_KEY"], false, row["DESCRIPTION"] as string, null, new List<string>()));
      }
      return columns.ToArray();
    }

    /// <summary>The tables whose columns the part's column handler (FzH) gives.</summary>
    private static readonly HashSet<string> DescribedByHandler = new HashSet<string> { "Contacts", "Companies", "Deals", "Tickets" };

    /// <summary>
    /// The columns of a table: for Contacts, Companies, Deals and Tickets those of the column
    /// handler; for the other CRM objects Id, then one per property of the table's CRM object
    /// (/crm/v3/properties/{object}).
    /// </summary>
    private DataTable ColumnsSchema(string table) {
      DataTable result = new DataTable(DSMetaDataCollections.COLUMNS);
      result.Columns.Add("TABLE_NAME", typeof(string));
      result.Columns.Add("COLUMN_NAME", typeof(string));
      result.Columns.Add("DATA_TYPE", typeof(string));
      result.Columns.Add("DESCRIPTION", typeof(string));
      result.Columns.Add("IS_KEY", typeof(bool));
      if (table != null && string.Equals(GetSchemaName(), "HubSpotV3", StringComparison.OrdinalIgnoreCase)) {
        // The CRM v3 tables' columns come from the part's v3 column handler (LtK): the shared
        // columns of SharedColumnsInternal.rsd, then the object's properties.
        dho210N.FPF input = new dho210N.FPF();
        input.jB("tablename", table);
        foreach (EvdeFen.Script.ScriptItem row in Run(new dho210N.LtK(), null, input))
          result.Rows.Add(row.GetAttr("TableName"), row.GetAttr("ColumnName"), row.GetAttr("DataTypeName"), row.GetAttr("Description"), row.GetAttr("IsKey") == "True" || row.GetAttr("IsKey") == "true");
        return result;
      }
      if (table != null) {
        string custom = CustomObject(table);
        if (custom != null) {
          // The columns every custom object shares (SharedColumnsInternal.rsd), then its own properties.
          foreach (EvdeFen.Script.ScriptInfoField field in SharedColumns())
            result.Rows.Add(table, field.Name, field.Get("xs:type") ?? "string", field.Description, field.Get("key") == "true");
          JToken properties = Request("GET", ApiBase + "/crm/v3/properties/" + Uri.EscapeDataString(custom), null);
          foreach (JToken p in Select(properties, "/json/results/[]"))
            result.Rows.Add(table, (string)p["name"], (string)p["type"] ?? "string", (string)p["label"] ?? (string)p["description"], false);
          return result;
        }
      }
      foreach (string[] t in Tables) {
        if (table != null && !string.Equals(t[0], table, StringComparison.OrdinalIgnoreCase))
          continue;
        if (DescribedByHandler.Contains(t[0])) {
          // The part's column handler (FzH) describes these tables from their v1/v2 property definitions.
          foreach (ColumnInfo c in dho210N.gg.X(this, t[0]).I())
            result.Rows.Add(t[0], c.GetColumnName(), dho210N.wtb.A(c.GetDataType()), c.GetDescription(), c.GetIsKey());
          continue;
        }
        if (t[1] == null)
          continue;
        result.Rows.Add(t[0], "Id", "string", "The record id.", true);
        JToken reply = Request("GET", ApiBase + "/crm/v3/properties/" + t[1], null);
        foreach (JToken p in Select(reply, "/json/results/[]"))
          result.Rows.Add(t[0], (string)p["name"], (string)p["type"] ?? "string", (string)p["label"] ?? (string)p["description"], false);
      }
      return result;
    }
  }
}
