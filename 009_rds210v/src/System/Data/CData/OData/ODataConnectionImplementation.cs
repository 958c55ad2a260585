using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using EvdeFen.Script;
using rds210v;

namespace System.Data.CData.OData {
  /// <summary>
  /// The OData engine behind a connection. It reads the service's $metadata on open and runs the
  /// provider's scripts (ScriptDefinitions) in the script runtime: the operations the scripts call
  /// are registered here by their script names and turn their input item into requests on the
  /// service at the URL property.
  /// </summary>
  internal class ODataConnectionImplementation : ConnectionImplementation {
    /// <summary>The context object that holds the connection an operation runs on.</summary>
    internal const string ConnectionObject = "connection";

    /// <summary>
    /// The context object where an operation declares the columns (names, types, table and key)
    /// of the rows it pushes; rows without a declaration give one text column per attribute.
    /// </summary>
    private const string ColumnsObject = "odata:columns";

    /// <summary>
    /// One registry shared by every connection. An operation runs on the connection stored under
    /// ConnectionObject.
    /// </summary>
    private static readonly ScriptOperationRegistry Operations = new ScriptOperationRegistry();

    private ODataModel model;
    private readonly JavaScriptSerializer json = new JavaScriptSerializer();
    private string csrfToken;

    /// <summary>
    /// These are the operation names the scripts call. A script calling a name not listed here
    /// fails when it runs.
    /// </summary>
    static ODataConnectionImplementation() {
      Register("odataadoTestConnection", (c, x) => c.TestConnectionOp(x));
      Register("odataadoExecuteSearch", (c, x) => c.ExecuteSearch(x));
      Register("odataadoExecuteInsert", (c, x) => c.ExecuteInsert(x));
      Register("odataadoExecuteUpdate", (c, x) => c.ExecuteUpdate(x));
      Register("odataadoExecuteDelete", (c, x) => c.ExecuteDelete(x));
      Register("odataadoListTables", (c, x) => c.ListTables(x));
      Register("odataadoListViews", (c, x) => c.ListViews(x));
      Register("odataadoGetColumns", (c, x) => c.GetColumns(x));
      Register("odataadoListProcedures", (c, x) => c.ListProcedures(x));
      Register("odataadoListProcedureParams", (c, x) => c.ListProcedureParams(x));
      Register("coreListIndexes", (c, x) => c.ListIndexes(x));
      Register("odataadoExecProcedure", (c, x) => c.ExecProcedure(x));
      Register("odataadoCreateAssociations", (c, x) => c.CreateAssociation(x));
      Register("odataadoListAssociations", (c, x) => c.ListAssociations(x));
      Register("odataadoRemoveAssociations", (c, x) => c.RemoveAssociation(x));
      Register("odataadoListNavigations", (c, x) => c.ListNavigations(x));
      Register("odataadoGetSAPCSRFToken", (c, x) => c.GetCSRFToken(x));
      Register("odataadoGetOAuthAccessToken", (c, x) => c.GetOAuthAccessToken(x));
      Register("odataadoGetOAuthAuthorizationURL", (c, x) => c.GetOAuthAuthorizationURL(x));
      Register("odataadoExecuteOperation", (c, x) => c.ExecuteOperation(x));
      Register("coreClearMetadataCache", (c, x) => c.ClearMetadataCache(x));
      Register("coreInstallLicense", (c, x) => c.InstallLicense(x));
    }

    private static void Register(string name, Action<ODataConnectionImplementation, ScriptContext> run) {
      ODataOperation operation = new ODataOperation(run);
      // Every lookup of a name returns the same operation instance.
      Operations.Register(name, () => operation);
    }

    public ODataConnectionImplementation(string prefix) : base(prefix) {
      // Lifts the serializer's default limit of 2,097,152 characters so that large responses
      // deserialize.
      json.MaxJsonLength = int.MaxValue;
    }

    internal ODataModel Model {
      get {
        // Read once from $metadata and cached until open or ClearMetadataCache clears it.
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
        // Relative paths are appended to the root, so it must end in "/": ".../svc" becomes
        // ".../svc/", and "People" then resolves under it.
        return url.EndsWith("/") ? url : url + "/";
      }
    }

    public override void open() {
      if (isOpen)
        return;
      // Reopening reads $metadata again instead of keeping an earlier model.
      model = null;
      ODataModel m = Model;
      // isOpen is set only after the metadata has loaded, so a failed read leaves the connection
      // closed.
      isOpen = true;
      log(1, "Connected to " + ServiceRoot + ": " + m.EntitySets.Count + " entity sets.");
    }

    // ---- scripts ----------------------------------------------------------------------------

    private static ScriptDocument Parse(string scriptName) {
      string text = ScriptDefinitions.GetDefault().GetScript(scriptName);
      if (text == null)
        throw new Pq("rsb:NoScript", "No script named " + scriptName + ".");
      return ScriptDocument.Parse(scriptName.ToUpperInvariant(), text);
    }

    /// <summary>
    /// Runs a provider script in the script runtime: the statement's input is its _input item,
    /// the method picks its method blocks, and the rows it pushes make the result set (for a
    /// change, the rows pushed are the rows affected). A fault of the script, or an operation it
    /// names that is not registered, is a Pq with the script's name. A GET runs as its rows are
    /// read (the runtime's ScriptRowStream), so a search asks for a further page only when the rows before it
    /// have been read, and closing the reader ends it.
    /// </summary>
    public ODataResultSet executeScript(string scriptName, string method, ValueMap<string, object> input) {
      log(2, "Executing " + scriptName + (method == null ? "" : " " + method));
      statistics["LastScript"] = scriptName;
      List<ScriptItem> rows = new List<ScriptItem>();
      ScriptContext context = new ScriptContext();
      context.Operations = Operations;
      context.Method = method ?? "GET";
      context.SetObject(ConnectionObject, this);
      context.SetInputItem(Item(input));
      // Anything but GET, null included, runs to completion at once. A null method, as getSchema
      // and testConnection use, reports -1 rows affected; a change reports the number of rows
      // pushed.
      if (method != "GET") {
        context.SetSink(rows.Add);
        Run(scriptName, context);
        return Result((ODataResultSet)context.GetObject(ColumnsObject), rows, method == null ? -1 : rows.Count);
      }
      ScriptRowStream feed = new ScriptRowStream(context, c => Run(scriptName, c));
      // With a declaration the loop stops after one row. Without one, every row is read here and
      // NextPage finds nothing left.
      for (ScriptItem first = feed.Next(); first != null; first = feed.Next()) {
        rows.Add(first);
        // Rows without a declaration take their columns from every row, so those are all read first.
        if (context.GetObject(ColumnsObject) != null)
          break;
      }
      // A GET always reports -1 rows affected.
      ODataResultSet result = Result((ODataResultSet)context.GetObject(ColumnsObject), rows, -1);
      string[] names = result.Names;
      // Names and types are fixed now. Later rows are converted with them, one row per NextPage
      // call.
      Type[] types = Enumerable.Range(0, names.Length).Select(result.GetColumnType).ToArray();
      result.NextPage = () => {
        ScriptItem item = feed.Next();
        return item == null ? null : new List<object[]> { Row(item, names, types) };
      };
      // These let closing the reader end the script run early.
      result.Stop = feed.Stop;
      result.Abandon = feed.Abandon;
      return result;
    }

    private static void Run(string scriptName, ScriptContext context) {
      try {
        Parse(scriptName).Run(context);
      }
      catch (ScriptException e) when (!(e is Pq)) {
        throw new Pq(e.ScriptName ?? scriptName, e.Code ?? "rsb:Script", e.Description);
      }
    }

    public override object testConnection() {
      return executeScript("SYS_CONNECT.RSD", null, new ValueMap<string, object>()).GetRowsAffected();
    }

    /// <summary>
    /// The statement's input as an item: a list gives one value per entry, a map M gives an
    /// attribute "M:key" per key, and every value is written as text (see Text).
    /// </summary>
    private static ScriptItem Item(ValueMap<string, object> input) {
      ScriptItem item = new ScriptItem();
      foreach (KeyValuePair<string, object> kv in input ?? new ValueMap<string, object>()) {
        IDictionary<string, object> map = kv.Value as IDictionary<string, object>;
        if (map != null)
          foreach (KeyValuePair<string, object> entry in map)
            item.SetAttr(kv.Key + ":" + entry.Key, Text(entry.Value));
        else if (kv.Value is string[])
          foreach (string value in (string[])kv.Value)
            item.AppendAttr(kv.Key, value);
        else
          item.SetAttr(kv.Key, Text(kv.Value));
      }
      return item;
    }

    /// <summary>The attributes "prefix:key" of an item, by key.</summary>
    private static Dictionary<string, object> Map(ScriptItem item, string prefix) {
      Dictionary<string, object> map = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
      foreach (string name in item.ListAttrs(prefix + ":*"))
        map[name.Substring(prefix.Length + 1)] = item.GetAttr(name, 0);
      return map;
    }

    private static int IntInput(ScriptContext context, string name, int defaultValue) {
      int value;
      // A missing or non-integer input gives the default: "10" gives 10, while "1e3" gives the
      // default.
      return int.TryParse(context.GetInput(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    private static string Input(ScriptContext context, string name) {
      string value = context.GetInput(name);
      // Empty text counts as absent, so a "?? default" after this call also applies to empty
      // inputs.
      return string.IsNullOrEmpty(value) ? null : value;
    }

    /// <summary>
    /// Declares the columns of the rows this operation pushes and pushes the rows, each value as
    /// text.
    /// </summary>
    private static void Push(ScriptContext context, string[] names, Type[] types, IEnumerable<object[]> rows) {
      // Declared before any row is pushed, so a streamed GET sees the declaration with its first
      // row and stops reading ahead.
      Declare(context, new ODataResultSet(names, types, null, -1));
      foreach (object[] row in rows)
        PushRow(context, names, row);
    }

    private static void Declare(ScriptContext context, ODataResultSet columns) {
      context.SetObject(ColumnsObject, columns);
    }

    private static void PushRow(ScriptContext context, string[] names, object[] row) {
      for (int i = 0; i < names.Length; i++)
        context.SetOutput(names[i], Text(row[i]));
      context.PushItem();
    }

    /// <summary>
    /// The pushed rows as a result set of the declared columns, each text converted to the
    /// column's type; without a declaration, one text column per attribute, in the order first
    /// pushed.
    /// </summary>
    private static ODataResultSet Result(ODataResultSet columns, List<ScriptItem> items, int rowsAffected) {
      string[] names;
      Type[] types;
      if (columns != null) {
        names = columns.Names;
        types = Enumerable.Range(0, names.Length).Select(columns.GetColumnType).ToArray();
      }
      else {
        // Attribute names are collected over all rows, ignoring case, in the order first seen.
        names = items.SelectMany(item => item.ListAttrs()).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        types = names.Select(n => typeof(string)).ToArray();
      }
      List<object[]> rows = items.Select(item => Row(item, names, types)).ToList();
      ODataResultSet result = new ODataResultSet(names, types, rows, rowsAffected);
      if (columns != null) {
        result.Table = columns.Table;
        result.Keys = columns.Keys;
      }
      return result;
    }

    private static object[] Row(ScriptItem item, string[] names, Type[] types) {
      // Only the first value of each attribute is used.
      return Enumerable.Range(0, names.Length).Select(i => Convert(item.GetAttr(names[i], 0), types[i])).ToArray();
    }

    /// <summary>
    /// A value as item text: null stays null, lists and objects become JSON, dates ISO 8601
    /// without a zone, binary base64, numbers and booleans their invariant form.
    /// </summary>
    private static string Text(object value) {
      if (value == null || value is DBNull)
        return null;
      if (value is string)
        return (string)value;
      if (value is bool)
        return (bool)value ? "true" : "false";
      if (value is DateTime)
        return ((DateTime)value).ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
      if (value is byte[])
        return System.Convert.ToBase64String((byte[])value);
      // "R" keeps enough digits to parse back to the same value.
      if (value is double)
        return ((double)value).ToString("R", CultureInfo.InvariantCulture);
      if (value is float)
        return ((float)value).ToString("R", CultureInfo.InvariantCulture);
      // JavaScriptSerializer gives JSON objects and arrays as dictionaries and ArrayLists, so
      // nested values go back out as JSON.
      if (value is IDictionary || value is ArrayList || value is object[])
        return new JavaScriptSerializer().Serialize(value);
      return System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    // ---- HTTP -------------------------------------------------------------------------------

    internal class Response {
      public int Status;
      public string Body;
      public WebHeaderCollection Headers;
    }

    internal Response Send(string method, string url, string body, IDictionary<string, string> headers) {
      // Absolute URLs, such as a nextLink or the token endpoint, are used as given. Anything else
      // is relative to the service root.
      string full = url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ? url : ServiceRoot + url;
      HttpWebRequest req = (HttpWebRequest)WebRequest.Create(full);
      req.Method = method;
      // The timeout is in seconds, so 30 becomes 30000 ms; zero or less waits without limit.
      req.Timeout = GetTimeout() <= 0 ? Threading.Timeout.Infinite : GetTimeout() * 1000;
      req.Accept = "application/json";
      req.Headers["OData-Version"] = "4.0";
      string proxy = GetConnectionProperty("ProxyServer");
      if (!string.IsNullOrEmpty(proxy))
        req.Proxy = new WebProxy(proxy, GetIntProperty("ProxyPort", 80));
      string scheme = GetConnectionProperty("AuthScheme") ?? "";
      if (StringExtensions.equalsIgnoreCase(scheme, "Basic")) {
        // "User:Password" as UTF-8 bytes in base64, as HTTP Basic requires.
        string creds = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(GetConnectionProperty("User") + ":" + GetConnectionProperty("Password")));
        req.Headers["Authorization"] = "Basic " + creds;
      }
      else if (StringExtensions.equalsIgnoreCase(scheme, "OAuth") && !string.IsNullOrEmpty(GetConnectionProperty("OAuthAccessToken"))) {
        req.Headers["Authorization"] = "Bearer " + GetConnectionProperty("OAuthAccessToken");
      }
      // Once GetCSRFToken has stored a token, it goes on every non-GET request.
      if (csrfToken != null && method != "GET")
        req.Headers["X-CSRF-Token"] = csrfToken;
      if (headers != null)
        foreach (KeyValuePair<string, string> h in headers) {
          // HttpWebRequest does not accept Content-Type through Headers, so it is set through the
          // property.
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
        // Error statuses arrive as a WebException. Their response is read like a success so the
        // service's error text reaches the message. Only failures with no response at all throw
        // here.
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
        // The status becomes part of the code, e.g. rsb:Http404.
        if (r.Status >= 400)
          throw new Pq("rsb:Http" + r.Status, ErrorMessage(r));
        return r;
      }
    }

    /// <summary>
    /// An OData error body gives "404: " plus error.message. Any other body is quoted whole after
    /// the status.
    /// </summary>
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
      // An empty body, such as a 204 reply, parses as an empty object.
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
      // Guids go unquoted, as OData v4 literals.
      if (value is Guid)
        return value.ToString();
      if (value is IFormattable && !(value is string))
        return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
      string s = value.ToString();
      DateTime when;
      // Date text on a date column is parsed and sent as a date. Edm.Date also gets the full UTC
      // timestamp form.
      if ((edmType == "Edm.DateTimeOffset" || edmType == "Edm.Date") && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out when))
        return Literal(when, edmType);
      // Text on any other non-string column goes bare, so "42" on Edm.Int32 gives 42. A null
      // edmType quotes the text.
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
      // A single key gives People(5); a compound key gives Orders(OrderId=1,Line=2). Each literal
      // is percent-escaped.
      if (keyProps.Count == 1)
        return set.Name + "(" + Uri.EscapeDataString(Literal(keys[keyProps[0].Name], keyProps[0].EdmType)) + ")";
      return set.Name + "(" + string.Join(",", keyProps.Select(k => k.Name + "=" + Uri.EscapeDataString(Literal(keys[k.Name], k.EdmType)))) + ")";
    }

    /// <summary>
    /// Converts item text back to the column's type, reading dates as UTC when no zone is given. A
    /// value that fails to convert is returned unchanged, so a column can hold a type other than
    /// the declared one.
    /// </summary>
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
        // Dates go out with a Z and whole seconds only: "12:30:00.5" is sent as 12:30:00Z.
        DateTime d = value is DateTime ? (DateTime)value : DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        return d.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
      }
      if (t == typeof(string) || t == typeof(Guid) || t == typeof(TimeSpan))
        return System.Convert.ToString(value, CultureInfo.InvariantCulture);
      if (t == typeof(byte[]))
        return value is byte[] ? System.Convert.ToBase64String((byte[])value) : value.ToString();
      // Numbers and booleans become the property's CLR type. Text that does not parse throws here,
      // before any request is sent.
      return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
    }

    private ODataModel.EntitySet Set(string table) {
      // An empty table name is reported the same way as an unknown one.
      ODataModel.EntitySet set = string.IsNullOrEmpty(table) ? null : Model.FindSet(table);
      if (set == null)
        throw new Pq("rsb:NoTable", "No table named " + table + ".");
      return set;
    }

    // ---- data operations --------------------------------------------------------------------

    private void TestConnectionOp(ScriptContext context) {
      Send("GET", "", null, null);
    }

    /// <summary>
    /// GET on the entity set with the query options of the input (Select, Filter, OrderBy, Top,
    /// Skip, Count), each entity pushed as a row. Pages: the service's nextLink, or $skip by
    /// Pagesize when UseClientSidePaging is set. A row limit (FREE_ROW_LIMIT) stops the rows at
    /// that count.
    /// </summary>
    private void ExecuteSearch(ScriptContext context) {
      ODataModel.EntitySet set = Set(context.GetInput("Table"));
      string filter = Input(context, "Filter");
      if (StringExtensions.equalsIgnoreCase(context.GetInput("Count"), "true")) {
        string countUrl = set.Name + "/$count" + (string.IsNullOrEmpty(filter) ? "" : "?$filter=" + Uri.EscapeDataString(filter));
        // $count returns a bare number as text, not JSON, and it is pushed as one COUNT(*) row.
        long count = long.Parse(Send("GET", countUrl, null, null).Body.Trim(), CultureInfo.InvariantCulture);
        Push(context, new[] { "COUNT(*)" }, new[] { typeof(long) }, new[] { new object[] { count } });
        return;
      }
      int selected = context.GetInputCount("Select");
      List<ODataModel.Property> props;
      // No Select means every property is read, but no $select is sent.
      if (selected == 0)
        props = set.Properties;
      else {
        props = new List<ODataModel.Property>();
        for (int i = 0; i < selected; i++) {
          string c = context.GetInput("Select", i);
          ODataModel.Property p = set.Find(c);
          if (p == null)
            throw new Pq("rsb:NoColumn", "No column named " + c + " in " + set.Name + ".");
          props.Add(p);
        }
      }
      int top = IntInput(context, "Top", -1);
      int skip = IntInput(context, "Skip", 0);
      // FREE_ROW_LIMIT caps the rows even when no TOP is given, and a negative value means no cap.
      // With a cap of 100, TOP 500 or no TOP reads 100, while TOP 10 reads 10.
      if (FREE_ROW_LIMIT >= 0 && (top < 0 || top > FREE_ROW_LIMIT))
        top = FREE_ROW_LIMIT;
      bool clientPaging = GetBoolProperty("UseClientSidePaging", false);
      // Client paging defaults to 500 rows per request. Server paging sends no page-size
      // preference unless Pagesize is set.
      int pageSize = GetIntProperty("Pagesize", clientPaging ? 500 : -1);

      List<string> options = new List<string>();
      if (selected > 0)
        options.Add("$select=" + Uri.EscapeDataString(string.Join(",", props.Select(p => p.Name))));
      if (!string.IsNullOrEmpty(filter))
        options.Add("$filter=" + Uri.EscapeDataString(filter));
      string orderBy = Input(context, "OrderBy");
      if (!string.IsNullOrEmpty(orderBy))
        options.Add("$orderby=" + Uri.EscapeDataString(orderBy));

      string[] names = props.Select(p => p.Name).ToArray();
      ODataResultSet columns = new ODataResultSet(names, props.Select(p => ODataModel.ClrType(p.EdmType)).ToArray(), null, -1);
      columns.Table = set.Name;
      // Only the selected columns are flagged, so a select that leaves out the key marks no key.
      columns.Keys = props.Select(p => p.IsKey).ToArray();
      Declare(context, columns);

      int fetched = 0;
      int offset = skip;
      string next = null;
      bool done = false;
      statistics["Pages"] = 0;
      while (!done && (top < 0 || fetched < top)) {
        string url;
        // Server paging follows the nextLink as given; it already carries the query options.
        if (next != null && !clientPaging)
          url = next;
        else {
          List<string> o = new List<string>(options);
          // Each request asks only for the rows still missing. Example with TOP 120, client paging
          // and Pagesize 50: $top=50, then $top=50&$skip=50, then $top=20&$skip=100.
          int want = top >= 0 ? top - fetched : -1;
          if (clientPaging && pageSize > 0)
            want = want < 0 ? pageSize : Math.Min(want, pageSize);
          if (want >= 0)
            o.Add("$top=" + want);
          // offset starts at Skip and grows by each page. It is used only when a URL is built
          // here, which is on every request with client paging and only on the first with server
          // paging.
          if (offset > 0)
            o.Add("$skip=" + offset);
          url = set.Name + (o.Count > 0 ? "?" + string.Join("&", o) : "");
        }
        // odata.maxpagesize is a preference; the service may page with its own size.
        Dictionary<string, object> doc = ParseObject(Send("GET", url, null, pageSize > 0 && !clientPaging ? new Dictionary<string, string> { { "Prefer", "odata.maxpagesize=" + pageSize } } : null).Body);
        // A body without "value" counts as an empty page.
        ArrayList values = doc.ContainsKey("value") ? doc["value"] as ArrayList : new ArrayList();
        foreach (object v in values) {
          if (top >= 0 && fetched >= top)
            break;
          Dictionary<string, object> entity = v as Dictionary<string, object>;
          object[] row = new object[props.Count];
          for (int i = 0; i < props.Count; i++) {
            object raw;
            // A property missing from an entity is pushed as null.
            row[i] = entity != null && entity.TryGetValue(props[i].Name, out raw) ? raw : null;
          }
          PushRow(context, names, row);
          fetched++;
        }
        offset += values.Count;
        object link;
        next = doc.TryGetValue("@odata.nextLink", out link) ? link as string : null;
        if (clientPaging)
          done = values.Count == 0 || (pageSize > 0 && values.Count < pageSize);
        else
          done = next == null;
        statistics["Pages"] = (int)statistics["Pages"] + 1;
      }
    }

    /// <summary>
    /// Names are resolved to the model's spelling and each value converted by its property's type.
    /// An unknown column throws before anything is sent.
    /// </summary>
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
    private void ExecuteInsert(ScriptContext context) {
      ODataModel.EntitySet set = Set(context.GetInput("Table"));
      // The created entity is read from the reply. An empty reply leaves every key value null.
      Dictionary<string, object> created = ParseObject(Send("POST", set.Name, json.Serialize(Body(set, Map(context.GetInputItem(), "Values"))), null).Body);
      PushKeys(context, set, created);
    }

    /// <summary>The key of the entity changed, pushed as the one row affected.</summary>
    private static void PushKeys(ScriptContext context, ODataModel.EntitySet set, IDictionary<string, object> entity) {
      List<ODataModel.Property> keys = set.Keys.ToList();
      object[] row = keys.Select(k => entity.ContainsKey(k.Name) ? entity[k.Name] : null).ToArray();
      Push(context, keys.Select(k => k.Name).ToArray(), keys.Select(k => ODataModel.ClrType(k.EdmType)).ToArray(), new[] { row });
    }

    /// <summary>
    /// PATCH of the entity at the key (MERGE when ODataVersion is 2 or 3); with UseEtags the
    /// entity is read first and its ETag sent in If-Match.
    /// </summary>
    private void ExecuteUpdate(ScriptContext context) {
      ODataModel.EntitySet set = Set(context.GetInput("Table"));
      Dictionary<string, object> keys = Map(context.GetInputItem(), "Keys");
      string path = KeyPath(set, keys);
      Dictionary<string, string> headers = new Dictionary<string, string>();
      // UseEtags costs an extra GET per row. The ETag header is tried first, then @odata.etag in
      // the body; if neither is found, no If-Match is sent.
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
      // "2.0" or "3" gives MERGE; an empty version or any other gives PATCH.
      string method = version.StartsWith("2") || version.StartsWith("3") ? "MERGE" : "PATCH";
      Send(method, path, json.Serialize(Body(set, Map(context.GetInputItem(), "Values"))), headers);
      // The keys pushed are the ones given, not read back from the service.
      PushKeys(context, set, keys);
    }

    private void ExecuteDelete(ScriptContext context) {
      ODataModel.EntitySet set = Set(context.GetInput("Table"));
      Dictionary<string, object> keys = Map(context.GetInputItem(), "Keys");
      Send("DELETE", KeyPath(set, keys), null, null);
      PushKeys(context, set, keys);
    }

    /// <summary>
    /// Sends the given changes as one JSON $batch request (atomic: one change set); returns the
    /// status of each.
    /// </summary>
    public int[] executeBatch(IList<KeyValuePair<string, ValueMap<string, object>>> changes) {
      ArrayList requests = new ArrayList();
      int id = 0;
      foreach (KeyValuePair<string, ValueMap<string, object>> change in changes) {
        ODataModel.EntitySet set = Set(change.Value.Get("Table") as string);
        Dictionary<string, object> r = new Dictionary<string, object>();
        r["id"] = (++id).ToString(CultureInfo.InvariantCulture);
        // Every request shares one atomicity group, so the service applies all the changes or
        // none.
        r["atomicityGroup"] = "g1";
        switch (change.Key) {
          case "POST":
            r["method"] = "POST";
            r["url"] = set.Name;
            r["body"] = Body(set, (IDictionary<string, object>)change.Value.Get("Values"));
            break;
          case "MERGE":
            // The batch always uses PATCH, whatever ODataVersion says.
            r["method"] = "PATCH";
            r["url"] = KeyPath(set, (IDictionary<string, object>)change.Value.Get("Keys"));
            r["body"] = Body(set, (IDictionary<string, object>)change.Value.Get("Values"));
            break;
          default:
            r["method"] = "DELETE";
            r["url"] = KeyPath(set, (IDictionary<string, object>)change.Value.Get("Keys"));
            break;
        }
        r["headers"] = new Dictionary<string, object> { { "content-type", "application/json" } };
        requests.Add(r);
      }
      Dictionary<string, object> doc = ParseObject(Send("POST", "$batch", json.Serialize(new Dictionary<string, object> { { "requests", requests } }), null).Body);
      ArrayList responses = doc.ContainsKey("responses") ? (ArrayList)doc["responses"] : new ArrayList();
      int[] status = new int[changes.Count];
      // Responses may come in any order, and id minus 1 gives the position. A change with no
      // response keeps status 0.
      foreach (Dictionary<string, object> resp in responses) {
        int i = int.Parse(resp["id"].ToString(), CultureInfo.InvariantCulture) - 1;
        status[i] = System.Convert.ToInt32(resp["status"], CultureInfo.InvariantCulture);
        if (status[i] >= 400)
          throw new Pq("rsb:Batch", "Batch request " + (i + 1) + " failed with status " + status[i] + ".");
      }
      return status;
    }

    // ---- metadata operations ----------------------------------------------------------------

    private static bool Matches(ScriptContext context, string key, string value) {
      // An absent or empty filter matches everything. Otherwise the name must match exactly,
      // ignoring case.
      string wanted = Input(context, key);
      return string.IsNullOrEmpty(wanted) || StringExtensions.equalsIgnoreCase(wanted, value);
    }

    private void ListTables(ScriptContext context) {
      // The schema is "OData" when the prefix is ODATA in any case; otherwise it is the prefix as
      // given.
      Push(context, new[] { "CatalogName", "SchemaName", "TableName", "TableType" }, new[] { typeof(string), typeof(string), typeof(string), typeof(string) },
        Model.EntitySets.Where(s => Matches(context, "TableName", s.Name)).Select(s => new object[] { GetCatalogName(), prefix.ToUpperInvariant() == "ODATA" ? "OData" : prefix, s.Name, "TABLE" }).ToList());
    }

    private void ListViews(ScriptContext context) {
      // Functions, but not actions, are listed as views only when StoredProceduresAsViews is set;
      // otherwise there are no views.
      bool asViews = GetBoolProperty("StoredProceduresAsViews", false);
      List<object[]> rows = asViews
        ? Model.Operations.Where(o => !o.IsAction && Matches(context, "TableName", o.Name)).Select(o => new object[] { GetCatalogName(), "OData", o.Name, "VIEW" }).ToList()
        : new List<object[]>();
      Push(context, new[] { "CatalogName", "SchemaName", "TableName", "TableType" }, new[] { typeof(string), typeof(string), typeof(string), typeof(string) }, rows);
    }

    private void GetColumns(ScriptContext context) {
      List<object[]> rows = new List<object[]>();
      foreach (ODataModel.EntitySet s in Model.EntitySets.Where(s => Matches(context, "TableName", s.Name))) {
        int ordinal = 0;
        foreach (ODataModel.Property p in s.Properties)
          rows.Add(new object[] { GetCatalogName(), "OData", s.Name, p.Name, ordinal++, ODataModel.ClrType(p.EdmType).Name, p.EdmType, p.IsKey, p.Nullable, false });
      }
      Push(context, new[] { "CatalogName", "SchemaName", "TableName", "ColumnName", "Ordinal", "SystemDataType", "DataTypeName", "IsKey", "IsNullable", "IsReadOnly" },
        new[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(int), typeof(string), typeof(string), typeof(bool), typeof(bool), typeof(bool) }, rows);
    }

    /// <summary>
    /// Each name needs a script named NAME.RSB; ListProcedureParams and ExecProcedure load it.
    /// </summary>
    private static readonly string[] BuiltInProcedures = {
      "CreateAssociation", "ListAssociations", "RemoveAssociation", "ListNavigationProperties", "Search",
      "GetSAPCSRFToken", "GetOAuthAccessToken", "GetOAuthAuthorizationURL", "RefreshOAuthAccessToken"
    };

    private void ListProcedures(ScriptContext context) {
      List<object[]> rows = Model.Operations.Select(o => new object[] { GetCatalogName(), "OData", o.Name, o.IsAction ? "ACTION" : "FUNCTION" })
        .Concat(BuiltInProcedures.Select(b => new object[] { GetCatalogName(), "OData", b, "BUILTIN" }))
        .Where(r => Matches(context, "ProcedureName", (string)r[2])).ToList();
      Push(context, new[] { "CatalogName", "SchemaName", "ProcedureName", "ProcedureType" }, new[] { typeof(string), typeof(string), typeof(string), typeof(string) }, rows);
    }

    private void ListProcedureParams(ScriptContext context) {
      List<object[]> rows = new List<object[]>();
      foreach (ODataModel.Operation o in Model.Operations.Where(o => Matches(context, "ProcedureName", o.Name))) {
        int ordinal = 0;
        foreach (ODataModel.Property p in o.Parameters)
          rows.Add(new object[] { GetCatalogName(), "OData", o.Name, p.Name, ordinal++, p.EdmType, "IN", p.Nullable });
      }
      foreach (string b in BuiltInProcedures.Where(b => Matches(context, "ProcedureName", b))) {
        int ordinal = 0;
        // Inputs containing * are patterns, not parameters, so they are left out. Ordinals count
        // only the inputs listed.
        foreach (ScriptInfoField input in Parse(b + ".RSB").Info.Inputs)
          if (!input.Name.Contains("*"))
            rows.Add(new object[] { GetCatalogName(), "OData", b, input.Name, ordinal++, "Edm.String", "IN", true });
      }
      Push(context, new[] { "CatalogName", "SchemaName", "ProcedureName", "ColumnName", "Ordinal", "DataTypeName", "Direction", "IsNullable" },
        new[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(int), typeof(string), typeof(string), typeof(bool) }, rows);
    }

    /// <summary>The key of each entity set, reported as its primary index.</summary>
    private void ListIndexes(ScriptContext context) {
      List<object[]> rows = new List<object[]>();
      foreach (ODataModel.EntitySet s in Model.EntitySets.Where(s => Matches(context, "TableName", s.Name))) {
        int ordinal = 0;
        foreach (ODataModel.Property k in s.Keys)
          rows.Add(new object[] { "PK_" + s.Name, k.Name, GetCatalogName(), "OData", s.Name, true, true, "PRIMARY", "A", ordinal++ });
      }
      Push(context, new[] { "IndexName", "ColumnName", "CatalogName", "SchemaName", "TableName", "IsUnique", "IsPrimary", "Type", "SortOrder", "OrdinalPosition" },
        new[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(bool), typeof(string), typeof(string), typeof(int) }, rows);
    }

    public override DataTable getSchema(string collection, string[] restrictions) {
      string script;
      string tableType = null;
      ValueMap<string, object> input = new ValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
      // Only the third restriction, the table or procedure name, filters the result; the others
      // are ignored.
      string r2 = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
      switch ((collection ?? "").ToUpperInvariant()) {
        case "TABLES": script = "SYS_TABLES.RSD"; input.o("TableName", r2); tableType = "TABLE"; break;
        case "VIEWS": script = "SYS_TABLES.RSD"; input.o("TableName", r2); tableType = "VIEW"; break;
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
      ODataResultSet rs = executeScript(script, null, input);
      DataTable table = new DataTable(collection);
      for (int i = 0; i < rs.GetColumnCount(); i++)
        table.Columns.Add(rs.Names[i], rs.GetColumnType(i));
      while (rs.Next()) {
        object[] row = new object[rs.GetColumnCount()];
        for (int i = 0; i < row.Length; i++)
          row[i] = rs.GetValue(i);
        // TABLES and VIEWS both run SYS_TABLES, so the rows are split here by TableType.
        if (tableType == null || tableType.Equals(row[table.Columns.IndexOf("TableType")]))
          table.Rows.Add(row);
      }
      return table;
    }

    // ---- procedures -------------------------------------------------------------------------

    /// <summary>
    /// A service function (GET Name(p=...)) or action (POST Name with the parameters as body), or
    /// a built-in procedure, whose script names its operation.
    /// </summary>
    private void ExecProcedure(ScriptContext context) {
      string name = Input(context, "Procedure");
      Dictionary<string, object> args = Map(context.GetInputItem(), "Parameters");
      // Names match ignoring case, and the list's own spelling picks the script file.
      string builtIn = BuiltInProcedures.FirstOrDefault(b => StringExtensions.equalsIgnoreCase(b, name));
      if (builtIn == null) {
        // These names run scripts too, but ListProcedures does not list them.
        foreach (string s in new[] { "SYS_CLEARMETADATACACHE", "SYS_ACTIVATELICENSE", "SYS_INSTALLTRIALLICENSE" })
          if (StringExtensions.equalsIgnoreCase(s, name))
            builtIn = s;
      }
      if (builtIn != null) {
        ScriptDocument script = Parse(builtIn + ".RSB");
        ScriptItem procInput = context.CreateItem();
        foreach (KeyValuePair<string, object> kv in args)
          procInput.SetAttr(kv.Key, (string)kv.Value);
        context.Call(new ODataOperation((c, x) => script.Run(x)), procInput);
        return;
      }
      ODataModel.Operation op = Model.FindOperation(name);
      if (op == null)
        throw new Pq("rsb:NoProcedure", "No procedure named " + name + ".");
      Response r;
      // An action sends only the parameters that were given, in its body. A function puts them in
      // the path, e.g. GetTop(n=5,kind='x').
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
      PushResult(context, r.Body, "");
    }

    /// <summary>
    /// Pushes the rows of an operation result, each attribute named with the prefix: the entities
    /// of "value" when it is a list, else one row.
    /// </summary>
    private void PushResult(ScriptContext context, string body, string prefix) {
      if (string.IsNullOrEmpty(body))
        return;
      Dictionary<string, object> doc = ParseObject(body);
      object value;
      ArrayList items;
      // A list in "value" gives one row per entry, a scalar "value" gives one row with a "value"
      // column, and any other body gives one row of its properties.
      if (doc.TryGetValue("value", out value) && value is ArrayList)
        items = (ArrayList)value;
      else if (doc.TryGetValue("value", out value))
        items = new ArrayList { new Dictionary<string, object> { { "value", value } } };
      else
        items = new ArrayList { doc };
      foreach (object item in items) {
        Dictionary<string, object> d = item as Dictionary<string, object> ?? new Dictionary<string, object> { { "value", item } };
        foreach (KeyValuePair<string, object> kv in d)
          if (!kv.Key.StartsWith("@"))
            context.SetOutput(prefix + kv.Key, Text(kv.Value));
        context.PushItem();
      }
    }

    private string EntityPath(ScriptContext context, string tableKey, string idKey, string urlKey) {
      string url = Input(context, urlKey);
      // UrlId takes precedence over the table and id. Only the first key column is used, so an
      // entity with a compound key needs UrlId.
      if (!string.IsNullOrEmpty(url))
        return url;
      ODataModel.EntitySet set = Model.FindSet(Input(context, tableKey));
      if (set == null)
        throw new Pq("rsb:NoTable", "No table named " + Input(context, tableKey) + ".");
      ODataModel.Property key = set.Keys.First();
      return set.Name + "(" + Uri.EscapeDataString(Literal(Input(context, idKey), key.EdmType)) + ")";
    }

    private ODataModel.Navigation Nav(ScriptContext context, string navKey) {
      ODataModel.EntitySet set = Model.FindSet(Input(context, "FromTable"));
      string name = Input(context, navKey);
      ODataModel.Navigation nav = set == null ? null : set.Navigations.FirstOrDefault(n => StringExtensions.equalsIgnoreCase(n.Name, name));
      if (nav == null)
        throw new Pq("rsb:NoNavigation", "No navigation property " + name + " on " + Input(context, "FromTable") + ".");
      return nav;
    }

    private string TargetPath(ODataModel.Navigation nav, ScriptContext context) {
      string url = Input(context, "ToUrlId");
      if (!string.IsNullOrEmpty(url))
        return url.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? url : ServiceRoot + url;
      ODataModel.EntitySet target = Model.FindSet(nav.TargetSet);
      ODataModel.Property key = target.Keys.First();
      return ServiceRoot + target.Name + "(" + Uri.EscapeDataString(Literal(Input(context, "ToId"), key.EdmType)) + ")";
    }

    private void CreateAssociation(ScriptContext context) {
      ODataModel.Navigation nav = Nav(context, "ToNavigationProperty");
      string from = EntityPath(context, "FromTable", "FromId", "UrlId");
      // Unless HttpMethod is given, a collection navigation adds the link with POST and a
      // single-valued one sets it with PUT.
      string method = Input(context, "HttpMethod") ?? (nav.IsCollection ? "POST" : "PUT");
      Send(method.ToUpperInvariant(), from + "/" + nav.Name + "/$ref", json.Serialize(new Dictionary<string, object> { { "@odata.id", TargetPath(nav, context) } }), null);
      Push(context, new[] { "Success" }, new[] { typeof(string) }, new List<object[]> { new object[] { "true" } });
    }

    private void ListAssociations(ScriptContext context) {
      ODataModel.Navigation nav = Nav(context, "NavigationProperty");
      Dictionary<string, object> doc = ParseObject(Send("GET", EntityPath(context, "FromTable", "FromId", "UrlId") + "/" + nav.Name + "/$ref", null, null).Body);
      List<object[]> rows = new List<object[]>();
      object value;
      if (doc.TryGetValue("value", out value))
        foreach (Dictionary<string, object> r in (ArrayList)value)
          rows.Add(new object[] { r["@odata.id"] });
      else if (doc.ContainsKey("@odata.id"))
        rows.Add(new object[] { doc["@odata.id"] });
      Push(context, new[] { "uri" }, new[] { typeof(string) }, rows);
    }

    private void RemoveAssociation(ScriptContext context) {
      ODataModel.Navigation nav = Nav(context, "ToNavigationProperty");
      string path = EntityPath(context, "FromTable", "FromId", "UrlId") + "/" + nav.Name + "/$ref";
      // For a collection, $id names which link to remove; a single-valued link is removed whole.
      if (nav.IsCollection)
        path += "?$id=" + Uri.EscapeDataString(TargetPath(nav, context));
      Send("DELETE", path, null, null);
      Push(context, new[] { "Success" }, new[] { typeof(string) }, new List<object[]> { new object[] { "true" } });
    }

    private void ListNavigations(ScriptContext context) {
      List<object[]> rows = new List<object[]>();
      foreach (ODataModel.EntitySet s in Model.EntitySets.Where(s => Matches(context, "TableName", s.Name)))
        foreach (ODataModel.Navigation n in s.Navigations)
          rows.Add(new object[] { n.Name, n.TargetSet });
      Push(context, new[] { "Name", "AssociatedTable" }, new[] { typeof(string), typeof(string) }, rows);
    }

    /// <summary>
    /// Fetches a CSRF token (header "X-CSRF-Token: Fetch" on a GET of the service root); the
    /// token is then sent on every change request of this connection.
    /// </summary>
    private void GetCSRFToken(ScriptContext context) {
      string header = Input(context, "TokenHeader") ?? "X-CSRF-Token";
      // An empty URL fetches the token from the service root.
      string url = Input(context, "URL") ?? "";
      Response r = Send("GET", url, null, new Dictionary<string, string> { { header, "Fetch" } });
      // A reply without the header sets the token to null, which stops it being sent on later
      // requests.
      csrfToken = r.Headers[header];
      Push(context, new[] { "Success", "CSRFToken", "Cookie" }, new[] { typeof(string), typeof(string), typeof(string) },
        new List<object[]> { new object[] { csrfToken != null ? "true" : "false", csrfToken, r.Headers["Set-Cookie"] } });
    }

    /// <summary>
    /// Token request on OAuthAccessTokenURL: the refresh-token grant when a refresh token is given
    /// (RefreshOAuthAccessToken), else the code grant with the verifier, or client credentials.
    /// The new access token is used by the later requests of this connection.
    /// </summary>
    private void GetOAuthAccessToken(ScriptContext context) {
      string tokenUrl = GetConnectionProperty("OAuthAccessTokenURL");
      if (string.IsNullOrEmpty(tokenUrl))
        throw new Pq("rsb:OAuth", "The OAuthAccessTokenURL connection property is not set.");
      Dictionary<string, string> form = new Dictionary<string, string>();
      string refresh = Input(context, "OAuthRefreshToken") ?? null;
      if (!string.IsNullOrEmpty(refresh)) {
        form["grant_type"] = "refresh_token";
        form["refresh_token"] = refresh;
      }
      else if (!string.IsNullOrEmpty(Input(context, "Verifier"))) {
        form["grant_type"] = "authorization_code";
        form["code"] = Input(context, "Verifier");
        if (!string.IsNullOrEmpty(Input(context, "CallbackUrl")))
          form["redirect_uri"] = Input(context, "CallbackUrl");
      }
      else
        form["grant_type"] = Input(context, "GrantType") ?? "client_credentials";
      form["client_id"] = GetConnectionProperty("OAuthClientId") ?? "";
      form["client_secret"] = GetConnectionProperty("OAuthClientSecret") ?? "";
      string body = string.Join("&", form.Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value)));
      Dictionary<string, object> doc = ParseObject(Send("POST", tokenUrl, body, new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }).Body);
      string access = doc.ContainsKey("access_token") ? (string)doc["access_token"] : null;
      string newRefresh = doc.ContainsKey("refresh_token") ? (string)doc["refresh_token"] : null;
      // Only a reply carrying an access token updates the connection properties. The old refresh
      // token is kept unless a new one is returned.
      if (access != null) {
        SetConnectionProperty("OAuthAccessToken", access);
        if (newRefresh != null)
          SetConnectionProperty("OAuthRefreshToken", newRefresh);
      }
      Push(context, new[] { "OAuthAccessToken", "OAuthAccessTokenSecret", "OAuthRefreshToken", "ExpiresIn" }, new[] { typeof(string), typeof(string), typeof(string), typeof(string) },
        new List<object[]> { new object[] { access, null, newRefresh, doc.ContainsKey("expires_in") ? System.Convert.ToString(doc["expires_in"], CultureInfo.InvariantCulture) : null } });
    }

    private void GetOAuthAuthorizationURL(ScriptContext context) {
      string authUrl = GetConnectionProperty("OAuthAuthorizationURL");
      if (string.IsNullOrEmpty(authUrl))
        throw new Pq("rsb:OAuth", "The OAuthAuthorizationURL connection property is not set.");
      // The parameters are appended with & when the URL already has a query, otherwise with ?.
      string url = authUrl + (authUrl.Contains("?") ? "&" : "?") + "response_type=code&client_id=" + Uri.EscapeDataString(GetConnectionProperty("OAuthClientId") ?? "");
      string callback = Input(context, "CallbackURL") ?? GetConnectionProperty("CallbackURL");
      if (!string.IsNullOrEmpty(callback))
        url += "&redirect_uri=" + Uri.EscapeDataString(callback);
      Push(context, new[] { "URL", "AuthToken", "AuthKey" }, new[] { typeof(string), typeof(string), typeof(string) }, new List<object[]> { new object[] { url, null, null } });
    }

    /// <summary>Search: a GET of the given URL (relative to the service), its entities as rows.</summary>
    private void ExecuteOperation(ScriptContext context) {
      string url = Input(context, "Url");
      if (string.IsNullOrEmpty(url))
        throw new Pq("rsb:Input", "Url is required.");
      // Each output attribute is named "properties:" plus the property name.
      PushResult(context, Send("GET", url, null, null).Body, "properties:");
    }

    private void ClearMetadataCache(ScriptContext context) {
      // The next Model access reads $metadata again.
      model = null;
      Push(context, new[] { "Success" }, new[] { typeof(string) }, new List<object[]> { new object[] { "true" } });
    }

    /// <summary>No licence can be installed or activated.</summary>
    private void InstallLicense(ScriptContext context) {
      throw new Pq("rsb:License", "Licenses cannot be installed.");
    }
  }
}
