using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using rds210v;

namespace System.Data.CData.OData {
  /// <summary>
  /// The OData engine behind a connection. It reads the service's $metadata on open and runs the
  /// provider's scripts (ScriptDefinitions): each script names the operation it calls, and the
  /// operations here turn their input into requests on the service at the URL property.
  /// </summary>
  internal class ODataConnectionImplementation : ConnectionImplementation {
    private ODataModel model;
    private readonly Dictionary<string, Func<NBB<string, object>, ODataResultSet>> operations;
    private readonly JavaScriptSerializer json = new JavaScriptSerializer();
    private string csrfToken;

    public ODataConnectionImplementation(string prefix) : base(prefix) {
      operations = new Dictionary<string, Func<NBB<string, object>, ODataResultSet>>(StringComparer.OrdinalIgnoreCase) {
        { "odataadoTestConnection", TestConnectionOp },
        { "odataadoExecuteSearch", ExecuteSearch },
        { "odataadoExecuteInsert", ExecuteInsert },
        { "odataadoExecuteUpdate", ExecuteUpdate },
        { "odataadoExecuteDelete", ExecuteDelete },
        { "odataadoListTables", ListTables },
        { "odataadoListViews", ListViews },
        { "odataadoGetColumns", GetColumns },
        { "odataadoListProcedures", ListProcedures },
        { "odataadoListProcedureParams", ListProcedureParams },
        { "coreListIndexes", ListIndexes },
        { "odataadoExecProcedure", ExecProcedure },
        { "odataadoCreateAssociations", CreateAssociation },
        { "odataadoListAssociations", ListAssociations },
        { "odataadoRemoveAssociations", RemoveAssociation },
        { "odataadoListNavigations", ListNavigations },
        { "odataadoGetSAPCSRFToken", GetCSRFToken },
        { "odataadoGetOAuthAccessToken", GetOAuthAccessToken },
        { "odataadoGetOAuthAuthorizationURL", GetOAuthAuthorizationURL },
        { "odataadoExecuteOperation", ExecuteOperation },
        { "coreClearMetadataCache", ClearMetadataCache },
        { "coreInstallLicense", InstallLicense },
      };
      json.MaxJsonLength = int.MaxValue;
    }

    internal ODataModel Model {
      get {
        if (model == null)
          model = ODataModel.Parse(Send("GET", "$metadata", null, null).Body);
        return model;
      }
    }

    private string ServiceRoot {
      get {
        string url = GetConnectionProperty("URL");
        if (string.IsNullOrEmpty(url))
          throw new Pq("rsb:Connection", "The URL connection property is not set.");
        return url.EndsWith("/") ? url : url + "/";
      }
    }

    public override void open() {
      if (isOpen)
        return;
      model = null;
      ODataModel m = Model;
      isOpen = true;
      log(1, "Connected to " + ServiceRoot + ": " + m.EntitySets.Count + " entity sets.");
    }

    // ---- scripts ----------------------------------------------------------------------------

    /// <summary>
    /// Runs a provider script: the operation is the one the script (or its inner script for the
    /// method) names in its call or push tag.
    /// </summary>
    public ODataResultSet executeScript(string scriptName, string method, NBB<string, object> input) {
      string script = ScriptDefinitions.GetDefault().GetScript(scriptName);
      if (script == null)
        throw new Pq("rsb:NoScript", "No script named " + scriptName + ".");
      string body = script;
      if (method != null) {
        Match inner = Regex.Match(script, "<rsb:script method=\"" + Regex.Escape(method) + "\">(.*?)</rsb:script>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        if (!inner.Success)
          throw new Pq("rsb:NoMethod", "Script " + scriptName + " has no " + method + " method.");
        body = inner.Groups[1].Value;
      }
      Match op = Regex.Match(body, "op=\"([A-Za-z]+)\"");
      Func<NBB<string, object>, ODataResultSet> run;
      if (!op.Success || !operations.TryGetValue(op.Groups[1].Value, out run))
        throw new Pq("rsb:NoOperation", "Unknown operation in " + scriptName + ".");
      log(2, "Executing " + scriptName + (method == null ? "" : " " + method) + " -> " + op.Groups[1].Value);
      statistics["LastScript"] = scriptName;
      return run(input ?? new NBB<string, object>());
    }

    public override object testConnection() {
      return executeScript("SYS_CONNECT.RSD", null, new NBB<string, object>()).GetRowsAffected();
    }

    // ---- HTTP -------------------------------------------------------------------------------

    internal class Response {
      public int Status;
      public string Body;
      public WebHeaderCollection Headers;
    }

    internal Response Send(string method, string url, string body, IDictionary<string, string> headers) {
      string full = url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ? url : ServiceRoot + url;
      HttpWebRequest req = (HttpWebRequest)WebRequest.Create(full);
      req.Method = method;
      req.Timeout = GetTimeout() <= 0 ? Threading.Timeout.Infinite : GetTimeout() * 1000;
      req.Accept = "application/json";
      req.Headers["OData-Version"] = "4.0";
      string proxy = GetConnectionProperty("ProxyServer");
      if (!string.IsNullOrEmpty(proxy))
        req.Proxy = new WebProxy(proxy, GetIntProperty("ProxyPort", 80));
      string scheme = GetConnectionProperty("AuthScheme") ?? "";
      if (StringExtensions.equalsIgnoreCase(scheme, "Basic")) {
        string creds = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(GetConnectionProperty("User") + ":" + GetConnectionProperty("Password")));
        req.Headers["Authorization"] = "Basic " + creds;
      }
      else if (StringExtensions.equalsIgnoreCase(scheme, "OAuth") && !string.IsNullOrEmpty(GetConnectionProperty("OAuthAccessToken"))) {
        req.Headers["Authorization"] = "Bearer " + GetConnectionProperty("OAuthAccessToken");
      }
      if (csrfToken != null && method != "GET")
        req.Headers["X-CSRF-Token"] = csrfToken;
      if (headers != null)
        foreach (KeyValuePair<string, string> h in headers) {
          if (StringExtensions.equalsIgnoreCase(h.Key, "Content-Type"))
            req.ContentType = h.Value;
          else
            req.Headers[h.Key] = h.Value;
        }
      log(3, method + " " + full);
      if (body != null) {
        if (req.ContentType == null)
          req.ContentType = "application/json";
        byte[] data = Encoding.UTF8.GetBytes(body);
        req.ContentLength = data.Length;
        using (Stream s = req.GetRequestStream())
          s.Write(data, 0, data.Length);
      }
      HttpWebResponse resp;
      try {
        resp = (HttpWebResponse)req.GetResponse();
      }
      catch (WebException e) {
        resp = e.Response as HttpWebResponse;
        if (resp == null)
          throw new Pq("rsb:Http", e.Message);
      }
      using (resp) {
        Response r = new Response();
        r.Status = (int)resp.StatusCode;
        r.Headers = resp.Headers;
        using (StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
          r.Body = reader.ReadToEnd();
        if (r.Status >= 400)
          throw new Pq("rsb:Http" + r.Status, ErrorMessage(r));
        return r;
      }
    }

    private string ErrorMessage(Response r) {
      try {
        Dictionary<string, object> doc = json.Deserialize<Dictionary<string, object>>(r.Body);
        Dictionary<string, object> error = doc["error"] as Dictionary<string, object>;
        return r.Status + ": " + error["message"];
      }
      catch (Exception) {
        return r.Status + ": " + r.Body;
      }
    }

    private Dictionary<string, object> ParseObject(string body) {
      return string.IsNullOrEmpty(body) ? new Dictionary<string, object>() : json.Deserialize<Dictionary<string, object>>(body);
    }

    // ---- values -----------------------------------------------------------------------------

    internal static string Literal(object value, string edmType) {
      if (value == null || value is DBNull)
        return "null";
      if (value is bool)
        return (bool)value ? "true" : "false";
      if (value is DateTime)
        return ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
      if (value is Guid)
        return value.ToString();
      if (value is IFormattable && !(value is string))
        return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
      string s = value.ToString();
      DateTime when;
      if ((edmType == "Edm.DateTimeOffset" || edmType == "Edm.Date") && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out when))
        return Literal(when, edmType);
      if (edmType != null && edmType != "Edm.String")
        return s;
      return "'" + s.Replace("'", "''") + "'";
    }

    private string KeyPath(ODataModel.EntitySet set, IDictionary<string, object> keys) {
      List<ODataModel.Property> keyProps = set.Keys.ToList();
      if (keyProps.Count == 0)
        throw new Pq("rsb:NoKey", "Table " + set.Name + " has no key.");
      foreach (ODataModel.Property k in keyProps)
        if (!keys.ContainsKey(k.Name))
          throw new Pq("rsb:NoKey", "The key " + k.Name + " of " + set.Name + " is required.");
      if (keyProps.Count == 1)
        return set.Name + "(" + Uri.EscapeDataString(Literal(keys[keyProps[0].Name], keyProps[0].EdmType)) + ")";
      return set.Name + "(" + string.Join(",", keyProps.Select(k => k.Name + "=" + Uri.EscapeDataString(Literal(keys[k.Name], k.EdmType)))) + ")";
    }

    private static object Convert(object value, Type type) {
      if (value == null)
        return DBNull.Value;
      try {
        if (type == typeof(DateTime))
          return DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        if (type == typeof(Guid))
          return new Guid(value.ToString());
        if (type == typeof(TimeSpan))
          return TimeSpan.Parse(value.ToString(), CultureInfo.InvariantCulture);
        if (type == typeof(byte[]))
          return System.Convert.FromBase64String(value.ToString());
        if (type == typeof(string) && !(value is string))
          return value is IDictionary || value is ArrayList || value is object[] ? new JavaScriptSerializer().Serialize(value) : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
      }
      catch (Exception) {
        return value;
      }
    }

    private object ToJsonValue(object value, ODataModel.Property prop) {
      if (value == null || value is DBNull)
        return null;
      Type t = prop == null ? typeof(string) : ODataModel.ClrType(prop.EdmType);
      if (t == typeof(DateTime)) {
        DateTime d = value is DateTime ? (DateTime)value : DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        return d.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
      }
      if (t == typeof(string) || t == typeof(Guid) || t == typeof(TimeSpan))
        return System.Convert.ToString(value, CultureInfo.InvariantCulture);
      if (t == typeof(byte[]))
        return value is byte[] ? System.Convert.ToBase64String((byte[])value) : value.ToString();
      return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
    }

    private ODataModel.EntitySet Set(NBB<string, object> input) {
      string table = input.M("Table") as string;
      ODataModel.EntitySet set = table == null ? null : Model.FindSet(table);
      if (set == null)
        throw new Pq("rsb:NoTable", "No table named " + table + ".");
      return set;
    }

    // ---- data operations --------------------------------------------------------------------

    private ODataResultSet TestConnectionOp(NBB<string, object> input) {
      Send("GET", "", null, null);
      return ODataResultSet.Affected(1);
    }

    /// <summary>
    /// GET on the entity set with the query options of the input (select, filter, orderby, top,
    /// skip, count). Pages: the service's nextLink, or $skip by Pagesize when UseClientSidePaging
    /// is set. A row limit (FREE_ROW_LIMIT) stops the rows at that count.
    /// </summary>
    private ODataResultSet ExecuteSearch(NBB<string, object> input) {
      ODataModel.EntitySet set = Set(input);
      string filter = input.M("Filter") as string;
      if (true.Equals(input.M("Count"))) {
        string countUrl = set.Name + "/$count" + (string.IsNullOrEmpty(filter) ? "" : "?$filter=" + Uri.EscapeDataString(filter));
        long count = long.Parse(Send("GET", countUrl, null, null).Body.Trim(), CultureInfo.InvariantCulture);
        return new ODataResultSet(new[] { "COUNT(*)" }, new[] { typeof(long) }, new List<object[]> { new object[] { count } }, null, -1);
      }
      string[] columns = input.M("Select") as string[];
      List<ODataModel.Property> props;
      if (columns == null || columns.Length == 0)
        props = set.Properties;
      else {
        props = new List<ODataModel.Property>();
        foreach (string c in columns) {
          ODataModel.Property p = set.Find(c);
          if (p == null)
            throw new Pq("rsb:NoColumn", "No column named " + c + " in " + set.Name + ".");
          props.Add(p);
        }
      }
      int top = input.M("Top") is int ? (int)input.M("Top") : -1;
      int skip = input.M("Skip") is int ? (int)input.M("Skip") : 0;
      if (FREE_ROW_LIMIT >= 0 && (top < 0 || top > FREE_ROW_LIMIT))
        top = FREE_ROW_LIMIT;
      bool clientPaging = GetBoolProperty("UseClientSidePaging", false);
      int pageSize = GetIntProperty("Pagesize", clientPaging ? 500 : -1);

      List<string> options = new List<string>();
      if (columns != null && columns.Length > 0)
        options.Add("$select=" + Uri.EscapeDataString(string.Join(",", props.Select(p => p.Name))));
      if (!string.IsNullOrEmpty(filter))
        options.Add("$filter=" + Uri.EscapeDataString(filter));
      string orderBy = input.M("OrderBy") as string;
      if (!string.IsNullOrEmpty(orderBy))
        options.Add("$orderby=" + Uri.EscapeDataString(orderBy));

      int fetched = 0;
      int offset = skip;
      string next = null;
      bool done = false;
      Func<List<object[]>> page = () => {
        if (done || (top >= 0 && fetched >= top))
          return null;
        string url;
        if (next != null && !clientPaging)
          url = next;
        else {
          List<string> o = new List<string>(options);
          int want = top >= 0 ? top - fetched : -1;
          if (clientPaging && pageSize > 0)
            want = want < 0 ? pageSize : Math.Min(want, pageSize);
          if (want >= 0)
            o.Add("$top=" + want);
          if (offset > 0)
            o.Add("$skip=" + offset);
          url = set.Name + (o.Count > 0 ? "?" + string.Join("&", o) : "");
        }
        Dictionary<string, object> doc = ParseObject(Send("GET", url, null, pageSize > 0 && !clientPaging ? new Dictionary<string, string> { { "Prefer", "odata.maxpagesize=" + pageSize } } : null).Body);
        ArrayList values = doc.ContainsKey("value") ? doc["value"] as ArrayList : new ArrayList();
        List<object[]> rows = new List<object[]>();
        foreach (object v in values) {
          if (top >= 0 && fetched >= top)
            break;
          Dictionary<string, object> entity = v as Dictionary<string, object>;
          object[] row = new object[props.Count];
          for (int i = 0; i < props.Count; i++) {
            object raw;
            row[i] = entity != null && entity.TryGetValue(props[i].Name, out raw) ? Convert(raw, ODataModel.ClrType(props[i].EdmType)) : DBNull.Value;
          }
          rows.Add(row);
          fetched++;
        }
        offset += values.Count;
        object link;
        next = doc.TryGetValue("@odata.nextLink", out link) ? link as string : null;
        if (clientPaging)
          done = values.Count == 0 || (pageSize > 0 && values.Count < pageSize);
        else
          done = next == null;
        statistics["Pages"] = (statistics["Pages"] is int ? (int)statistics["Pages"] : 0) + 1;
        return rows;
      };
      statistics["Pages"] = 0;
      ODataResultSet result = new ODataResultSet(props.Select(p => p.Name).ToArray(), props.Select(p => ODataModel.ClrType(p.EdmType)).ToArray(), page(), page, -1);
      result.Table = set.Name;
      result.Keys = props.Select(p => p.IsKey).ToArray();
      return result;
    }

    private Dictionary<string, object> Body(ODataModel.EntitySet set, IDictionary<string, object> values) {
      Dictionary<string, object> body = new Dictionary<string, object>();
      foreach (KeyValuePair<string, object> kv in values) {
        ODataModel.Property p = set.Find(kv.Key);
        if (p == null)
          throw new Pq("rsb:NoColumn", "No column named " + kv.Key + " in " + set.Name + ".");
        body[p.Name] = ToJsonValue(kv.Value, p);
      }
      return body;
    }

    /// <summary>POST of the new entity; the result holds the created entity's key values.</summary>
    private ODataResultSet ExecuteInsert(NBB<string, object> input) {
      ODataModel.EntitySet set = Set(input);
      Dictionary<string, object> created = ParseObject(Send("POST", set.Name, json.Serialize(Body(set, (IDictionary<string, object>)input.M("Values"))), null).Body);
      List<ODataModel.Property> keys = set.Keys.ToList();
      object[] row = keys.Select(k => created.ContainsKey(k.Name) ? Convert(created[k.Name], ODataModel.ClrType(k.EdmType)) : DBNull.Value).ToArray();
      return new ODataResultSet(keys.Select(k => k.Name).ToArray(), keys.Select(k => ODataModel.ClrType(k.EdmType)).ToArray(), new List<object[]> { row }, null, 1);
    }

    /// <summary>
    /// PATCH of the entity at the key (MERGE when ODataVersion is 2 or 3); with UseEtags the
    /// entity is read first and its ETag sent in If-Match.
    /// </summary>
    private ODataResultSet ExecuteUpdate(NBB<string, object> input) {
      ODataModel.EntitySet set = Set(input);
      string path = KeyPath(set, (IDictionary<string, object>)input.M("Keys"));
      Dictionary<string, string> headers = new Dictionary<string, string>();
      if (GetBoolProperty("UseEtags", false)) {
        Response current = Send("GET", path, null, null);
        string etag = current.Headers["ETag"];
        if (etag == null) {
          object tag;
          if (ParseObject(current.Body).TryGetValue("@odata.etag", out tag))
            etag = tag as string;
        }
        if (etag != null)
          headers["If-Match"] = etag;
      }
      string version = GetConnectionProperty("ODataVersion") ?? "";
      string method = version.StartsWith("2") || version.StartsWith("3") ? "MERGE" : "PATCH";
      Send(method, path, json.Serialize(Body(set, (IDictionary<string, object>)input.M("Values"))), headers);
      return ODataResultSet.Affected(1);
    }

    private ODataResultSet ExecuteDelete(NBB<string, object> input) {
      ODataModel.EntitySet set = Set(input);
      Send("DELETE", KeyPath(set, (IDictionary<string, object>)input.M("Keys")), null, null);
      return ODataResultSet.Affected(1);
    }

    /// <summary>
    /// Sends the given changes as one JSON $batch request (atomic: one change set); returns the
    /// status of each.
    /// </summary>
    public int[] executeBatch(IList<KeyValuePair<string, NBB<string, object>>> changes) {
      ArrayList requests = new ArrayList();
      int id = 0;
      foreach (KeyValuePair<string, NBB<string, object>> change in changes) {
        ODataModel.EntitySet set = Set(change.Value);
        Dictionary<string, object> r = new Dictionary<string, object>();
        r["id"] = (++id).ToString(CultureInfo.InvariantCulture);
        r["atomicityGroup"] = "g1";
        switch (change.Key) {
          case "POST":
            r["method"] = "POST";
            r["url"] = set.Name;
            r["body"] = Body(set, (IDictionary<string, object>)change.Value.M("Values"));
            break;
          case "MERGE":
            r["method"] = "PATCH";
            r["url"] = KeyPath(set, (IDictionary<string, object>)change.Value.M("Keys"));
            r["body"] = Body(set, (IDictionary<string, object>)change.Value.M("Values"));
            break;
          default:
            r["method"] = "DELETE";
            r["url"] = KeyPath(set, (IDictionary<string, object>)change.Value.M("Keys"));
            break;
        }
        r["headers"] = new Dictionary<string, object> { { "content-type", "application/json" } };
        requests.Add(r);
      }
      Dictionary<string, object> doc = ParseObject(Send("POST", "$batch", json.Serialize(new Dictionary<string, object> { { "requests", requests } }), null).Body);
      ArrayList responses = doc.ContainsKey("responses") ? (ArrayList)doc["responses"] : new ArrayList();
      int[] status = new int[changes.Count];
      foreach (Dictionary<string, object> resp in responses) {
        int i = int.Parse(resp["id"].ToString(), CultureInfo.InvariantCulture) - 1;
        status[i] = System.Convert.ToInt32(resp["status"], CultureInfo.InvariantCulture);
        if (status[i] >= 400)
          throw new Pq("rsb:Batch", "Batch request " + (i + 1) + " failed with status " + status[i] + ".");
      }
      return status;
    }

    // ---- metadata operations ----------------------------------------------------------------

    private static ODataResultSet Rows(string[] names, Type[] types, List<object[]> rows) {
      return new ODataResultSet(names, types, rows, null, -1);
    }

    private bool Matches(NBB<string, object> input, string key, string value) {
      string wanted = input.M(key) as string;
      return string.IsNullOrEmpty(wanted) || StringExtensions.equalsIgnoreCase(wanted, value);
    }

    private ODataResultSet ListTables(NBB<string, object> input) {
      return Rows(new[] { "CatalogName", "SchemaName", "TableName", "TableType" }, new[] { typeof(string), typeof(string), typeof(string), typeof(string) },
        Model.EntitySets.Where(s => Matches(input, "TableName", s.Name)).Select(s => new object[] { GetCatalogName(), prefix.ToUpperInvariant() == "ODATA" ? "OData" : prefix, s.Name, "TABLE" }).ToList());
    }

    private ODataResultSet ListViews(NBB<string, object> input) {
      bool asViews = GetBoolProperty("StoredProceduresAsViews", false);
      List<object[]> rows = asViews
        ? Model.Operations.Where(o => !o.IsAction && Matches(input, "TableName", o.Name)).Select(o => new object[] { GetCatalogName(), "OData", o.Name, "VIEW" }).ToList()
        : new List<object[]>();
      return Rows(new[] { "CatalogName", "SchemaName", "TableName", "TableType" }, new[] { typeof(string), typeof(string), typeof(string), typeof(string) }, rows);
    }

    private ODataResultSet GetColumns(NBB<string, object> input) {
      List<object[]> rows = new List<object[]>();
      foreach (ODataModel.EntitySet s in Model.EntitySets.Where(s => Matches(input, "TableName", s.Name))) {
        int ordinal = 0;
        foreach (ODataModel.Property p in s.Properties)
          rows.Add(new object[] { GetCatalogName(), "OData", s.Name, p.Name, ordinal++, ODataModel.ClrType(p.EdmType).Name, p.EdmType, p.IsKey, p.Nullable, false });
      }
      return Rows(new[] { "CatalogName", "SchemaName", "TableName", "ColumnName", "Ordinal", "SystemDataType", "DataTypeName", "IsKey", "IsNullable", "IsReadOnly" },
        new[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(int), typeof(string), typeof(string), typeof(bool), typeof(bool), typeof(bool) }, rows);
    }

    private static readonly string[] BuiltInProcedures = {
      "CreateAssociation", "ListAssociations", "RemoveAssociation", "ListNavigationProperties", "Search",
      "GetSAPCSRFToken", "GetOAuthAccessToken", "GetOAuthAuthorizationURL", "RefreshOAuthAccessToken"
    };

    private ODataResultSet ListProcedures(NBB<string, object> input) {
      List<object[]> rows = Model.Operations.Select(o => new object[] { GetCatalogName(), "OData", o.Name, o.IsAction ? "ACTION" : "FUNCTION" })
        .Concat(BuiltInProcedures.Select(b => new object[] { GetCatalogName(), "OData", b, "BUILTIN" }))
        .Where(r => Matches(input, "ProcedureName", (string)r[2])).ToList();
      return Rows(new[] { "CatalogName", "SchemaName", "ProcedureName", "ProcedureType" }, new[] { typeof(string), typeof(string), typeof(string), typeof(string) }, rows);
    }

    private ODataResultSet ListProcedureParams(NBB<string, object> input) {
      List<object[]> rows = new List<object[]>();
      foreach (ODataModel.Operation o in Model.Operations.Where(o => Matches(input, "ProcedureName", o.Name))) {
        int ordinal = 0;
        foreach (ODataModel.Property p in o.Parameters)
          rows.Add(new object[] { GetCatalogName(), "OData", o.Name, p.Name, ordinal++, p.EdmType, "IN", p.Nullable });
      }
      foreach (string b in BuiltInProcedures.Where(b => Matches(input, "ProcedureName", b))) {
        Match inputs = null;
        string script = ScriptDefinitions.GetDefault().GetScript(b + ".RSB");
        if (script == null)
          continue;
        int ordinal = 0;
        for (inputs = Regex.Match(script, "<input name=\"([A-Za-z_:*]+)\""); inputs.Success; inputs = inputs.NextMatch())
          if (!inputs.Groups[1].Value.Contains("*"))
            rows.Add(new object[] { GetCatalogName(), "OData", b, inputs.Groups[1].Value, ordinal++, "Edm.String", "IN", true });
      }
      return Rows(new[] { "CatalogName", "SchemaName", "ProcedureName", "ColumnName", "Ordinal", "DataTypeName", "Direction", "IsNullable" },
        new[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(int), typeof(string), typeof(string), typeof(bool) }, rows);
    }

    /// <summary>The key of each entity set, reported as its primary index.</summary>
    private ODataResultSet ListIndexes(NBB<string, object> input) {
      List<object[]> rows = new List<object[]>();
      foreach (ODataModel.EntitySet s in Model.EntitySets.Where(s => Matches(input, "TableName", s.Name))) {
        int ordinal = 0;
        foreach (ODataModel.Property k in s.Keys)
          rows.Add(new object[] { "PK_" + s.Name, k.Name, GetCatalogName(), "OData", s.Name, true, true, "PRIMARY", "A", ordinal++ });
      }
      return Rows(new[] { "IndexName", "ColumnName", "CatalogName", "SchemaName", "TableName", "IsUnique", "IsPrimary", "Type", "SortOrder", "OrdinalPosition" },
        new[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(bool), typeof(string), typeof(string), typeof(int) }, rows);
    }

    public override DataTable getSchema(string collection, string[] restrictions) {
      string script;
      NBB<string, object> input = new NBB<string, object>(StringComparer.OrdinalIgnoreCase);
      string r2 = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
      switch ((collection ?? "").ToUpperInvariant()) {
        case "TABLES": script = "SYS_TABLES.RSD"; input.o("TableName", r2); break;
        case "VIEWS": script = null; input.o("TableName", r2); break;
        case "COLUMNS": script = "SYS_TABLECOLUMNS.RSD"; input.o("TableName", r2); break;
        case "PROCEDURES": script = "SYS_SPS.RSD"; input.o("ProcedureName", r2); break;
        case "PROCEDUREPARAMETERS": script = "SYS_SPPARAMS.RSD"; input.o("ProcedureName", r2); break;
        case "INDEXES": script = "SYS_INDEXES.RSD"; input.o("TableName", r2); break;
        case "METADATACOLLECTIONS": {
          DataTable t = new DataTable(SchemaCollections.MetaDataCollections);
          t.Columns.Add("CollectionName", typeof(string));
          foreach (string c in new[] { SchemaCollections.MetaDataCollections, SchemaCollections.Tables, SchemaCollections.Views, SchemaCollections.Columns, SchemaCollections.Procedures, SchemaCollections.ProcedureParameters, SchemaCollections.Indexes })
            t.Rows.Add(c);
          return t;
        }
        default: throw new ArgumentException("The collection " + collection + " is not supported.");
      }
      ODataResultSet rs = script == null ? ListViews(input) : executeScript(script, null, input);
      DataTable table = new DataTable(collection);
      for (int i = 0; i < rs.GetColumnCount(); i++)
        table.Columns.Add(rs.Names[i], rs.GetColumnType(i));
      while (rs.Next()) {
        object[] row = new object[rs.GetColumnCount()];
        for (int i = 0; i < row.Length; i++)
          row[i] = rs.GetValue(i);
        table.Rows.Add(row);
      }
      return table;
    }

    // ---- procedures -------------------------------------------------------------------------

    /// <summary>
    /// A service function (GET Name(p=...)) or action (POST Name with the parameters as body), or
    /// a built-in procedure, whose script names its operation.
    /// </summary>
    private ODataResultSet ExecProcedure(NBB<string, object> input) {
      string name = input.M("Procedure") as string;
      IDictionary<string, object> args = (input.M("Parameters") as IDictionary<string, object>) ?? new Dictionary<string, object>();
      string builtIn = BuiltInProcedures.FirstOrDefault(b => StringExtensions.equalsIgnoreCase(b, name));
      if (builtIn == null) {
        foreach (string s in new[] { "SYS_CLEARMETADATACACHE", "SYS_ACTIVATELICENSE", "SYS_INSTALLTRIALLICENSE" })
          if (StringExtensions.equalsIgnoreCase(s, name))
            builtIn = s;
      }
      if (builtIn != null) {
        NBB<string, object> procInput = new NBB<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (KeyValuePair<string, object> kv in args)
          procInput.o(kv.Key, kv.Value);
        return executeScript(builtIn + ".RSB", null, procInput);
      }
      ODataModel.Operation op = Model.FindOperation(name);
      if (op == null)
        throw new Pq("rsb:NoProcedure", "No procedure named " + name + ".");
      Response r;
      if (op.IsAction) {
        Dictionary<string, object> body = new Dictionary<string, object>();
        foreach (ODataModel.Property p in op.Parameters)
          if (args.ContainsKey(p.Name))
            body[p.Name] = ToJsonValue(args[p.Name], p);
        r = Send("POST", op.Name, json.Serialize(body), null);
      }
      else {
        string list = string.Join(",", op.Parameters.Where(p => args.ContainsKey(p.Name)).Select(p => p.Name + "=" + Uri.EscapeDataString(Literal(args[p.Name], p.EdmType))));
        r = Send("GET", op.Name + "(" + list + ")", null, null);
      }
      return ResultOf(r.Body, op.ReturnType);
    }

    /// <summary>Rows of an operation result: the entities of "value" when it is a list, else one row.</summary>
    private ODataResultSet ResultOf(string body, string returnType) {
      if (string.IsNullOrEmpty(body))
        return ODataResultSet.Affected(1);
      Dictionary<string, object> doc = ParseObject(body);
      object value;
      ArrayList items;
      if (doc.TryGetValue("value", out value) && value is ArrayList)
        items = (ArrayList)value;
      else if (doc.TryGetValue("value", out value))
        items = new ArrayList { new Dictionary<string, object> { { "value", value } } };
      else
        items = new ArrayList { doc };
      List<string> names = new List<string>();
      foreach (object item in items) {
        Dictionary<string, object> d = item as Dictionary<string, object> ?? new Dictionary<string, object> { { "value", item } };
        foreach (string k in d.Keys)
          if (!k.StartsWith("@") && !names.Contains(k))
            names.Add(k);
      }
      List<object[]> rows = new List<object[]>();
      foreach (object item in items) {
        Dictionary<string, object> d = item as Dictionary<string, object> ?? new Dictionary<string, object> { { "value", item } };
        rows.Add(names.Select(n => d.ContainsKey(n) ? Convert(d[n], typeof(string)) : DBNull.Value).ToArray());
      }
      return Rows(names.ToArray(), names.Select(n => typeof(string)).ToArray(), rows);
    }

    private string EntityPath(NBB<string, object> input, string tableKey, string idKey, string urlKey) {
      string url = input.M(urlKey) as string;
      if (!string.IsNullOrEmpty(url))
        return url;
      ODataModel.EntitySet set = Model.FindSet(input.M(tableKey) as string);
      if (set == null)
        throw new Pq("rsb:NoTable", "No table named " + input.M(tableKey) + ".");
      ODataModel.Property key = set.Keys.First();
      return set.Name + "(" + Uri.EscapeDataString(Literal(input.M(idKey), key.EdmType)) + ")";
    }

    private ODataModel.Navigation Nav(NBB<string, object> input, string navKey) {
      ODataModel.EntitySet set = Model.FindSet(input.M("FromTable") as string);
      string name = input.M(navKey) as string;
      ODataModel.Navigation nav = set == null ? null : set.Navigations.FirstOrDefault(n => StringExtensions.equalsIgnoreCase(n.Name, name));
      if (nav == null)
        throw new Pq("rsb:NoNavigation", "No navigation property " + name + " on " + input.M("FromTable") + ".");
      return nav;
    }

    private string TargetPath(ODataModel.Navigation nav, NBB<string, object> input) {
      string url = input.M("ToUrlId") as string;
      if (!string.IsNullOrEmpty(url))
        return url.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? url : ServiceRoot + url;
      ODataModel.EntitySet target = Model.FindSet(nav.TargetSet);
      ODataModel.Property key = target.Keys.First();
      return ServiceRoot + target.Name + "(" + Uri.EscapeDataString(Literal(input.M("ToId"), key.EdmType)) + ")";
    }

    private ODataResultSet CreateAssociation(NBB<string, object> input) {
      ODataModel.Navigation nav = Nav(input, "ToNavigationProperty");
      string from = EntityPath(input, "FromTable", "FromId", "UrlId");
      string method = (input.M("HttpMethod") as string) ?? (nav.IsCollection ? "POST" : "PUT");
      Send(method.ToUpperInvariant(), from + "/" + nav.Name + "/$ref", json.Serialize(new Dictionary<string, object> { { "@odata.id", TargetPath(nav, input) } }), null);
      return Rows(new[] { "Success" }, new[] { typeof(string) }, new List<object[]> { new object[] { "true" } });
    }

    private ODataResultSet ListAssociations(NBB<string, object> input) {
      ODataModel.Navigation nav = Nav(input, "NavigationProperty");
      Dictionary<string, object> doc = ParseObject(Send("GET", EntityPath(input, "FromTable", "FromId", "UrlId") + "/" + nav.Name + "/$ref", null, null).Body);
      List<object[]> rows = new List<object[]>();
      object value;
      if (doc.TryGetValue("value", out value))
        foreach (Dictionary<string, object> r in (ArrayList)value)
          rows.Add(new object[] { r["@odata.id"] });
      else if (doc.ContainsKey("@odata.id"))
        rows.Add(new object[] { doc["@odata.id"] });
      return Rows(new[] { "uri" }, new[] { typeof(string) }, rows);
    }

    private ODataResultSet RemoveAssociation(NBB<string, object> input) {
      ODataModel.Navigation nav = Nav(input, "ToNavigationProperty");
      string path = EntityPath(input, "FromTable", "FromId", "UrlId") + "/" + nav.Name + "/$ref";
      if (nav.IsCollection)
        path += "?$id=" + Uri.EscapeDataString(TargetPath(nav, input));
      Send("DELETE", path, null, null);
      return Rows(new[] { "Success" }, new[] { typeof(string) }, new List<object[]> { new object[] { "true" } });
    }

    private ODataResultSet ListNavigations(NBB<string, object> input) {
      List<object[]> rows = new List<object[]>();
      foreach (ODataModel.EntitySet s in Model.EntitySets.Where(s => Matches(input, "TableName", s.Name)))
        foreach (ODataModel.Navigation n in s.Navigations)
          rows.Add(new object[] { n.Name, n.TargetSet });
      return Rows(new[] { "Name", "AssociatedTable" }, new[] { typeof(string), typeof(string) }, rows);
    }

    /// <summary>
    /// Fetches a CSRF token (header "X-CSRF-Token: Fetch" on a GET of the service root); the
    /// token is then sent on every change request of this connection.
    /// </summary>
    private ODataResultSet GetCSRFToken(NBB<string, object> input) {
      string header = (input.M("TokenHeader") as string) ?? "X-CSRF-Token";
      string url = (input.M("URL") as string) ?? "";
      Response r = Send("GET", url, null, new Dictionary<string, string> { { header, "Fetch" } });
      csrfToken = r.Headers[header];
      return Rows(new[] { "Success", "CSRFToken", "Cookie" }, new[] { typeof(string), typeof(string), typeof(string) },
        new List<object[]> { new object[] { csrfToken != null ? "true" : "false", csrfToken, r.Headers["Set-Cookie"] } });
    }

    /// <summary>
    /// Token request on OAuthAccessTokenURL: the refresh-token grant when a refresh token is given
    /// (RefreshOAuthAccessToken), else the code grant with the verifier, or client credentials.
    /// The new access token is used by the later requests of this connection.
    /// </summary>
    private ODataResultSet GetOAuthAccessToken(NBB<string, object> input) {
      string tokenUrl = GetConnectionProperty("OAuthAccessTokenURL");
      if (string.IsNullOrEmpty(tokenUrl))
        throw new Pq("rsb:OAuth", "The OAuthAccessTokenURL connection property is not set.");
      Dictionary<string, string> form = new Dictionary<string, string>();
      string refresh = (input.M("OAuthRefreshToken") as string) ?? null;
      if (!string.IsNullOrEmpty(refresh)) {
        form["grant_type"] = "refresh_token";
        form["refresh_token"] = refresh;
      }
      else if (!string.IsNullOrEmpty(input.M("Verifier") as string)) {
        form["grant_type"] = "authorization_code";
        form["code"] = (string)input.M("Verifier");
        if (!string.IsNullOrEmpty(input.M("CallbackUrl") as string))
          form["redirect_uri"] = (string)input.M("CallbackUrl");
      }
      else
        form["grant_type"] = (input.M("GrantType") as string) ?? "client_credentials";
      form["client_id"] = GetConnectionProperty("OAuthClientId") ?? "";
      form["client_secret"] = GetConnectionProperty("OAuthClientSecret") ?? "";
      string body = string.Join("&", form.Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value)));
      Dictionary<string, object> doc = ParseObject(Send("POST", tokenUrl, body, new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }).Body);
      string access = doc.ContainsKey("access_token") ? (string)doc["access_token"] : null;
      string newRefresh = doc.ContainsKey("refresh_token") ? (string)doc["refresh_token"] : null;
      if (access != null) {
        SetConnectionProperty("OAuthAccessToken", access);
        if (newRefresh != null)
          SetConnectionProperty("OAuthRefreshToken", newRefresh);
      }
      return Rows(new[] { "OAuthAccessToken", "OAuthAccessTokenSecret", "OAuthRefreshToken", "ExpiresIn" }, new[] { typeof(string), typeof(string), typeof(string), typeof(string) },
        new List<object[]> { new object[] { access, null, newRefresh, doc.ContainsKey("expires_in") ? System.Convert.ToString(doc["expires_in"], CultureInfo.InvariantCulture) : null } });
    }

    private ODataResultSet GetOAuthAuthorizationURL(NBB<string, object> input) {
      string authUrl = GetConnectionProperty("OAuthAuthorizationURL");
      if (string.IsNullOrEmpty(authUrl))
        throw new Pq("rsb:OAuth", "The OAuthAuthorizationURL connection property is not set.");
      string url = authUrl + (authUrl.Contains("?") ? "&" : "?") + "response_type=code&client_id=" + Uri.EscapeDataString(GetConnectionProperty("OAuthClientId") ?? "");
      string callback = (input.M("CallbackURL") as string) ?? GetConnectionProperty("CallbackURL");
      if (!string.IsNullOrEmpty(callback))
        url += "&redirect_uri=" + Uri.EscapeDataString(callback);
      return Rows(new[] { "URL", "AuthToken", "AuthKey" }, new[] { typeof(string), typeof(string), typeof(string) }, new List<object[]> { new object[] { url, null, null } });
    }

    /// <summary>Search: a GET of the given URL (relative to the service), its entities as rows.</summary>
    private ODataResultSet ExecuteOperation(NBB<string, object> input) {
      string url = input.M("Url") as string;
      if (string.IsNullOrEmpty(url))
        throw new Pq("rsb:Input", "Url is required.");
      return ResultOf(Send("GET", url, null, null).Body, null);
    }

    private ODataResultSet ClearMetadataCache(NBB<string, object> input) {
      model = null;
      return Rows(new[] { "Success" }, new[] { typeof(string) }, new List<object[]> { new object[] { "true" } });
    }

    /// <summary>No licence can be installed or activated.</summary>
    private ODataResultSet InstallLicense(NBB<string, object> input) {
      throw new Pq("rsb:License", "Licenses cannot be installed.");
    }
  }
}
