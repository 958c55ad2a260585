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
  /// The HubSpot data connection. Every statement runs through the part's own operations, found
  /// by the names of its operation table (HubSpotMappings.Operations): for the HubSpot schema
  /// SELECT through HubSpotSelectOperation (Contacts, Companies, Deals, Tickets by the two-phase
  /// reader HubSpotTwoPhaseReader; the other tables by the criteria builder HubSpotCriteriaBuilder and HubSpotApiCall), INSERT HubSpotInsertHandler,
  /// UPDATE HubSpotUpdateHandler, DELETE the delete handler; a table with a table script (Engagements.rsd,
  /// Forms.rsd, Owners.rsd, ContactLists.rsd) runs the script's block for the method, which calls the same
  /// operation. For the HubSpotV3 schema SELECT runs HubSpotV3SelectHandler, INSERT HubSpotV3InsertHandler, UPDATE HubSpotV3UpdateHandler, DELETE
  /// HubSpotTableIterator, all through the objects request builder HubSpotObjectsRequestBuilder. The tables and columns
  /// come from HubSpotListTablesHandler/FzH and the table scripts (HubSpot) or HubSpotV3ListTablesHandler/HubSpotV3ListColumnsHandler (HubSpotV3), the stored
  /// procedures from HubSpotOperationDispatcher and HubSpotSpecialCommandsHandler. What stays
  /// here is the engine's part: the parsing, the conditions a request did not carry checked on
  /// the rows read, the projection, and the HTTP sending the handlers hand their requests to.
  /// Requests carry the API key as hapikey, or the OAuth token as a bearer token; they go through
  /// ProxyServer/ProxyPort when set, and SSLServerCert names the server certificate to accept.
  /// </summary>
  internal class HubSpotDataConnection : DataConnection {
    internal const string ApiBase = "https://api.hubapi.com";

    /// <summary>
    /// The tables of the HubSpot schema besides the five HubSpotListTablesHandler lists (those HubSpotApi maps), and the
    /// CRM v3 object whose properties describe the ones without a column handler or table script.
    /// </summary>
    private static readonly string[][] Tables = new string[][] {
      new string[] { "Contacts", "contacts" }, new string[] { "ContactsInList", null }, new string[] { "Companies", "companies" },
      new string[] { "Deals", "deals" }, new string[] { "Tickets", "tickets" },
      new string[] { "Engagements", null }, new string[] { "Forms", null },
      new string[] { "Products", "products" }, new string[] { "LineItems", "line_items" },
      new string[] { "Blogs", null }, new string[] { "BlogPosts", null }, new string[] { "Files", null },
      new string[] { "Folders", null }, new string[] { "Pages", null }, new string[] { "Owners", null },
      new string[] { "Workflows", null }, new string[] { "ContactLists", null }, new string[] { "EmailCampaigns", null },
      new string[] { "BlogAuthors", null }, new string[] { "BlogTopics", null }, new string[] { "Comments", null }, new string[] { "Domains", null },
      new string[] { "Templates", null }, new string[] { "UrlMappings", null }, new string[] { "MarketingEmails", null }, new string[] { "ContactProperties", null },
      new string[] { "CompanyProperties", null }, new string[] { "DealProperties", null }, new string[] { "TicketProperties", null }, new string[] { "ContactPropertyGroups", null },
      new string[] { "CompanyPropertyGroups", null }, new string[] { "DealPropertyGroups", null }, new string[] { "TicketPropertyGroups", null }, new string[] { "Settings", null },
      new string[] { "Events", null }, new string[] { "EmailCampaignEvents", null }, new string[] { "EmailSubscriptionTypes", null }, new string[] { "EmailSubscriptions", null },
      new string[] { "DealPipelines", null }, new string[] { "SocialMediaChannels", null }, new string[] { "SocialMediaMessages", null }, new string[] { "FormFields", null },
      new string[] { "Tasks", null }, new string[] { "AnalyticsViews", null }, new string[] { "EcommerceSyncErrors", null }, new string[] { "ContactListMemberships", null },
      new string[] { "EngagementScheduledTasks", null }, new string[] { "ContactFormSubmissions", null }, new string[] { "ContactIdentityProfiles", null },
      new string[] { "DealAssociations", null }, new string[] { "CRMAssociations", null }, new string[] { "FormSubmissions", null },
      new string[] { "EcommerceSettings", null }, new string[] { "AnalyticsContents", null }, new string[] { "AnalyticsBreakdowns", null },
      new string[] { "AnalyticsSessions", null }, new string[] { "AnalyticsEventCompletions", null }, new string[] { "AnalyticsForms", null },
      new string[] { "AnalyticsSocialAssists", null }, new string[] { "ContactPropertiesHistory", null }, new string[] { "DealPropertiesHistory", null },
      new string[] { "CompanyPropertiesHistory", null }
    };

    public HubSpotDataConnection(string uri) : base(uri) {
    }

    /// <summary>Opening sends nothing; each request then needs the API key or an OAuth access token.</summary>
    public override void Open() {
      IsOpen = true;
    }

    /// <summary>
    /// Runs the part's connection test: for the HubSpot schema HubSpotTestConnectionHandler, one row of the service the
    /// TestConnectionService setting names (contacts by default), for the CRM v3 schema HubSpotV3TestConnectionHandler.
    /// </summary>
    public override void TestConnection() {
      Run(Registered(IsV3 ? "MELMETRO.HUBSPOTV3ADOOPS.TESTCONNECTION" : "MELMETRO.HUBSPOTADOOPS.TESTCONNECTION"), null, new dho210N.HubSpotScriptItem());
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

    private static object Value(SqlExpression e) {
      SqlValue v = e.Evaluate();
      return v == null || v.IsNull() ? null : v.GetOriginalValue();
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

    private DataTable Query(SqlParser parser) {
      SqlQueryStatement select = parser.GetSelect();
      string table = select.GetTableName();
      DataTable result;
      if (IsV3)
        result = V3Selected(parser, table);
      else
        // The tables read per key of another table (HubSpotPerKeyDataAccess: FormSubmissions per form...) when the WHERE gives none.
        result = dho210N.RestDataAccess.Table(new dho210N.HubSpotPerKeyDataAccess(this, new dho210N.RestDataAccess(this, null)).ExecuteQuery(new EvdeFen.Cache.DataStatement2(this, new SQLQuery(parser)), null, 0), TableName(table));
      // The conditions the request did not carry are checked on the rows read.
      SqlConditionNode where = select.GetCriteria();
      foreach (DataRow row in result.Rows.Cast<DataRow>().ToList())
        if (!Matches(row, where))
          row.Delete();
      result.AcceptChanges();
      int limit = select.GetLimit();
      // The trial row cap (set on the DataSync_ OEM path), and MaxRows when the SELECT has no aggregation or GROUP BY, lower its limit.
      int maxRows = GetConnectionPropertyInt("MaxRows", -1);
      if (maxRows > 0 && select.GetGroupBy().Size() == 0 && !select.GetColumns().Any(c => c is SqlFormulaColumn && ((SqlFormulaColumn)c).IsAggregate()) && (limit < 0 || maxRows < limit))
        limit = maxRows;
      if (TrialRowsLimit > 0 && (limit < 0 || TrialRowsLimit < limit))
        limit = TrialRowsLimit;
      while (limit >= 0 && result.Rows.Count > limit)
        result.Rows.RemoveAt(result.Rows.Count - 1);
      return Project(result, select.GetColumns());
    }

    /// <summary>Whether the connection's schema is the CRM v3 one (Schema=HubSpotV3).</summary>
    private bool IsV3 {
      get { return string.Equals(GetSchemaName(), "HubSpotV3", StringComparison.OrdinalIgnoreCase); }
    }

    /// <summary>
    /// The rows of a CRM v3 table, read by the part's v3 SELECT operation (HubSpotV3SelectOperation),
    /// in the columns the v3 column handler gives.
    /// </summary>
    private DataTable V3Selected(SqlParser parser, string table) {
      DataTable result = new DataTable(table);
      foreach (ColumnInfo c in dho210N.gg.k(this, GetCatalogName(), GetSchemaName(), table).I())
        if (!result.Columns.Contains(c.GetColumnName()))
          result.Columns.Add(c.GetColumnName(), typeof(string));
      foreach (EvdeFen.Script.ScriptItem item in Run(Registered("MELMETRO.HUBSPOTV3ADOOPS.SELECT"), parser, TableInput(table))) {
        DataRow row = result.NewRow();
        foreach (DataColumn c in result.Columns)
          row[c] = (object)item.GetAttr(c.ColumnName) ?? DBNull.Value;
        result.Rows.Add(row);
      }
      return result;
    }

    /// <summary>
    /// The rows of a table, read by the part's SELECT operation (HubSpotSelectOperation), in the
    /// table's columns (those its column handler or table script gives; for a table with neither,
    /// the values the rows hold): one call per page of rows where the operation stops after a page
    /// (HubSpotTwoPhaseReader), the next call resuming from the "rows@next" state the last row of a page carries.
    /// </summary>
    internal DataTable Selected(SqlParser parser, string table) {
      ColumnInfo[] columns = dho210N.gg.X(this, TableName(table)).I();
      DataTable result = new DataTable(TableName(table));
      foreach (ColumnInfo c in columns)
        result.Columns.Add(c.GetColumnName(), typeof(string));
      // The analytics reports' measures are the values the reply gives (no file names them).
      bool measures = Array.Exists(dho210N.HubSpotAnalyticsReportRules.Reports, t => string.Equals(t, table, StringComparison.OrdinalIgnoreCase));
      string next = null;
      while (true) {
        dho210N.HubSpotScriptItem input = TableInput(TableName(table));
        if (next != null)
          input.SetValue("rows@next", next);
        string state = null;
        foreach (EvdeFen.Script.ScriptItem item in Run(TableOperation(TableName(table), "GET", "MELMETRO.HUBSPOTADOOPS.SELECT"), parser, input)) {
          if (item.GetAttrCount("rows@next") > 0)
            state = item.GetAttr("rows@next");
          if (columns.Length == 0 || measures)
            foreach (string attr in item.ListAttrs())
              if (attr != "rows@next" && !result.Columns.Contains(attr))
                result.Columns.Add(attr, typeof(string));
          DataRow row = result.NewRow();
          foreach (DataColumn c in result.Columns)
            row[c] = (object)item.GetAttr(c.ColumnName) ?? DBNull.Value;
          result.Rows.Add(row);
        }
        if (string.IsNullOrEmpty(state) || state == next)
          return result;
        next = state;
      }
    }

    private static void Append(StringBuilder address, string name, string value) {
      address.Append(address.ToString().Contains("?") ? "&" : "?").Append(name).Append('=').Append(Uri.EscapeDataString(value));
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

    private static DataTable Affected(int count, string id) {
      DataTable result = new DataTable();
      result.Columns.Add("Id", typeof(string));
      if (id != null)
        result.Rows.Add(id);
      result.ExtendedProperties["RecordsAffected"] = count;
      return result;
    }

    /// <summary>
    /// A record goes through the part's insert handler (HubSpotInsertHandler; for the CRM v3 schema HubSpotV3InsertHandler), which
    /// builds the request and its body from the table's columns; a custom object's record goes to
    /// its CRM v3 object address.
    /// </summary>
    private DataTable Insert(SqlParser parser) {
      SqlInsertStatement insert = parser.GetInsert();
      string table = insert.GetTableName();
      if (insert.GetSelect() != null || insert.GetValues().Size() > 1)
        return InsertRows(insert, table);
      if (IsV3)
        return Handle(Registered("MELMETRO.HUBSPOTV3ADOOPS.INSERT"), parser, table, TableInput(table));
      return Handle(TableOperation(TableName(table), "POST", "MELMETRO.HUBSPOTADOOPS.INSERT"), parser, TableName(table), TableInput(TableName(table)));
    }

    /// <summary>
    /// Each of several VALUES rows, or each row the query of an INSERT ... SELECT reads, is
    /// inserted as an INSERT of its own, its values as parameters; the counts add up.
    /// </summary>
    private DataTable InsertRows(SqlInsertStatement insert, string table) {
      DataTable source = insert.GetSelect() == null ? null : Query(new SqlParser(insert.GetSelect()));
      List<string> names = insert.GetColumns().Select(c => c.GetColumnName()).ToList();
      if (names.Count == 0 && source != null)
        names = source.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
      string sql = "INSERT INTO [" + table.Replace("]", "]]") + "] (" + string.Join(", ", names.Select(n => "[" + n.Replace("]", "]]") + "]")) + ") VALUES (" + string.Join(", ", names.Select((n, i) => "@p" + i)) + ")";
      DataTable result = new DataTable(table);
      int inserted = 0;
      for (int r = 0; r < (source == null ? insert.GetValues().Size() : source.Rows.Count); r++) {
        SqlParser one = new SqlParser(sql);
        QueryParameterCollection bound = new QueryParameterCollection();
        for (int i = 0; i < names.Count; i++)
          bound.Add(new QueryParameter("p" + i, source == null ? Value(insert.GetValues().Get(r)[i]) : source.Rows[r][i] == DBNull.Value ? null : source.Rows[r][i]));
        one.BindParameters(bound);
        DataTable added = Insert(one);
        object count = added.ExtendedProperties["RecordsAffected"];
        inserted += count is int ? (int)count : 0;
        result.Merge(added);
      }
      result.ExtendedProperties["RecordsAffected"] = inserted;
      return result;
    }

    /// <summary>
    /// A record is updated through the part's update handler (HubSpotUpdateHandler; for the CRM v3 schema
    /// HubSpotV3UpdateOperation), which reads the record's key from the WHERE; a custom object's
    /// at its CRM v3 object address.
    /// </summary>
    private DataTable Update(SqlParser parser) {
      SqlUpdateStatement update = parser.GetUpdate();
      string table = update.GetTableName();
      if (IsV3)
        return Handle(Registered("MELMETRO.HUBSPOTV3ADOOPS.UPDATE"), parser, table, TableInput(table));
      return Handle(TableOperation(TableName(table), "MERGE", "MELMETRO.HUBSPOTADOOPS.UPDATE"), parser, TableName(table), TableInput(TableName(table)));
    }

    /// <summary>
    /// Records are deleted through the part's delete handler (HubSpotDeleteOperationResultHandler;
    /// for the CRM v3 schema HubSpotTableIterator),
    /// which reads the record's key from an equality in the WHERE (for Products and LineItems a key
    /// of several ids, "1,2", goes to the batch delete in one call); a WHERE that names several
    /// keys with IN runs the handler once for each. A custom object's records go to its CRM v3
    /// object address.
    /// </summary>
    private DataTable Delete(SqlParser parser) {
      SqlDeleteStatement delete = parser.GetDelete();
      string table = delete.GetTableName();
      if (IsV3)
        return Handle(Registered("MELMETRO.HUBSPOTV3ADOOPS.DELETE"), parser, table, TableInput(table));
      SqlCriteria keys = delete.GetCriteria() as SqlCriteria;
      if (keys != null && keys.GetOperator() == ComparisonType.IN && keys.GetLeft() is SqlColumn && keys.GetRight() is SqlExpressionList) {
        int deleted = 0;
        foreach (SqlExpression key in ((SqlExpressionList)keys.GetRight()).GetExprList()) {
          SqlParser one = new SqlParser("DELETE FROM [" + TableName(table).Replace("]", "]]") + "] WHERE [" + ((SqlColumn)keys.GetLeft()).GetColumnName().Replace("]", "]]") + "] = @key");
          QueryParameterCollection bound = new QueryParameterCollection();
          bound.Add(new QueryParameter("key", Value(key)));
          one.BindParameters(bound);
          object count = Handle(TableOperation(TableName(table), "DELETE", "MELMETRO.HUBSPOTADOOPS.DELETE"), one, TableName(table), TableInput(TableName(table))).ExtendedProperties["RecordsAffected"];
          deleted += count is int ? (int)count : 0;
        }
        return Affected(deleted, null);
      }
      return Handle(TableOperation(TableName(table), "DELETE", "MELMETRO.HUBSPOTADOOPS.DELETE"), parser, TableName(table), TableInput(TableName(table)));
    }

    // ---- stored procedures ----

    /// <summary>The procedures that HubSpotSpecialCommandsHandler serves.</summary>
    private static readonly string[] SpecialCommands = {
      "GetEcommerceTriggerURI", "SetEcommerceTriggerURI", "InsertEngagement", "ImportEcommercePages", "SendSyncMessages",
      "CheckObjectSyncStatus", "GetTotalCountFromRecent", "UpdateWorkflowContacts"
    };

    /// <summary>The procedures that HubSpotOperationDispatcher serves; any other name is refused.</summary>
    private static readonly string[] DispatchedCommands = {
      "GetOAuthAccessToken", "GetOAuthAuthorizationURL", "RefreshOAuthAccessToken", "GetTotalCountForQuery", "CreateSchema", "UploadFile",
      "CreateCustomObject", "UpdateCustomObject", "DeleteCustomObject", "CreateCustomProperty", "UpdateCustomProperty", "DeleteCustomProperty", "DeleteFile"
    };

    /// <summary>
    /// Runs a stored procedure through the part's handlers: the arguments and operationName in the
    /// input item, this connection as the context's "connection", the pushed rows as the result.
    /// </summary>
    private DataTable Procedure(SqlParser parser) {
      SqlExecStatement exec = parser.GetExec();
      string name = exec.GetProcedureName();
      dho210N.HubSpotScriptItem input = new dho210N.HubSpotScriptItem();
      foreach (SqlColumn argument in exec.GetColumns()) {
        object value = Value(argument.GetValueExpr());
        input.SetAttr(argument.GetColumnName(), value == null ? null : Convert.ToString(value, Globalization.CultureInfo.InvariantCulture));
      }
      input.SetAttr("operationName", name);
      if (!SpecialCommands.Concat(DispatchedCommands).Any(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase)))
        throw new CDataException(400, "The stored procedure " + name + " does not exist.", null);
      object handler = SpecialCommands.Any(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase))
        ? (object)new dho210N.HubSpotSpecialCommandsHandler() : new dho210N.HubSpotOperationDispatcher();
      return Handle(handler, parser, name, input);
    }

    private static dho210N.HubSpotScriptItem TableInput(string table) {
      dho210N.HubSpotScriptItem input = new dho210N.HubSpotScriptItem();
      input.SetValue("tablename", table);
      return input;
    }

    /// <summary>
    /// Runs one of the part's handlers on a call: this connection as the context's "connection",
    /// the parsed statement as its "query", the table in the input item; the rows it pushes are
    /// the result, and the count it records ("affectedrows") the rows affected.
    /// </summary>
    private DataTable Handle(object handler, SqlParser parser, string table, dho210N.HubSpotScriptItem input) {
      dho210N.HubSpotOperationContext context;
      List<EvdeFen.Script.ScriptItem> rows = Run(handler, parser, input, out context);
      // A row that reports "@affectedrows" (HubSpotUpdateHandler, the delete handler) gives a count, not a record: the count of the
      // call's one record, which HubSpotUpdateHandler reports again after a contact's additional emails are changed, so the last one counts.
      int reported = 0;
      bool counted = false;
      foreach (EvdeFen.Script.ScriptItem row in rows.ToArray()) {
        int n;
        if (row.GetAttrCount("@affectedrows") > 0 && int.TryParse(row.GetAttr("@affectedrows"), out n)) {
          reported = n;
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
      object affected = context.GetObject("affectedrows");
      if (counted)
        result.ExtendedProperties["RecordsAffected"] = reported;
      else if (affected is int)
        result.ExtendedProperties["RecordsAffected"] = (int)affected;
      return result;
    }

    private List<EvdeFen.Script.ScriptItem> Run(object handler, SqlParser parser, dho210N.HubSpotScriptItem input) {
      dho210N.HubSpotOperationContext context;
      return Run(handler, parser, input, out context);
    }

    /// <summary>A new handler of the operation the part's operation table (HubSpotMappings) names so.</summary>
    private static object Registered(string name) {
      object operation = new dho210N.HubSpotOperationContext().ResolveOperation(name);
      if (operation == null)
        throw new CDataException(500, "The operation " + name + " is not registered.", null);
      return operation;
    }

    /// <summary>
    /// The operation that serves a call on a table: the table's script (table.rsd), whose block
    /// for the method calls the registered operation, when the table has one; else the operation.
    /// </summary>
    private object TableOperation(string table, string method, string name) {
      string file = dho210N.gg.ScriptFile(this, table);
      if (file == null)
        return Registered(name);
      return new TableScript(EvdeFen.Script.ScriptDocument.Parse(table, File.ReadAllText(file)), method);
    }

    /// <summary>A table script and the method (GET, POST, MERGE, DELETE) it runs for.</summary>
    private sealed class TableScript {
      public readonly EvdeFen.Script.ScriptDocument Script;
      public readonly string Method;

      public TableScript(EvdeFen.Script.ScriptDocument script, string method) {
        Script = script;
        Method = method;
      }
    }

    /// <summary>Runs a handler (or a table script, for its method) in a context of its own and gives the rows it pushes.</summary>
    private List<EvdeFen.Script.ScriptItem> Run(object handler, SqlParser parser, dho210N.HubSpotScriptItem input, out dho210N.HubSpotOperationContext context) {
      context = new dho210N.HubSpotOperationContext();
      TableScript script = handler as TableScript;
      if (script != null) {
        context.Method = script.Method;
        context.ScriptName = script.Script.Name;
        handler = script.Script;
      }
      context.SetObject("connection", this);
      context.SetObject("query", parser);
      List<EvdeFen.Script.ScriptItem> rows = new List<EvdeFen.Script.ScriptItem>();
      context.SetSink(rows.Add);
      context.Call(handler, input);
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
    /// The tables of the connection's schema. HubSpotV3: those the part's v3 table lister (HubSpotV3ListTablesHandler)
    /// gives, the standard CRM objects and the custom objects of /crm-object-schemas/v3/schemas.
    /// HubSpot: those of the part's table lister (HubSpotListTablesHandler), then the other mapped tables.
    /// </summary>
    private DataTable TablesSchema() {
      DataTable result = new DataTable(DSMetaDataCollections.TABLES);
      result.Columns.Add("TABLE_CATALOG", typeof(string));
      result.Columns.Add("TABLE_SCHEMA", typeof(string));
      result.Columns.Add("TABLE_NAME", typeof(string));
      result.Columns.Add("TABLE_TYPE", typeof(string));
      bool v3 = string.Equals(GetSchemaName(), "HubSpotV3", StringComparison.OrdinalIgnoreCase);
      DataTable listed = Handle(Registered(v3 ? "MELMETRO.HUBSPOTV3ADOOPS.LISTTABLES" : "MELMETRO.HUBSPOTADOOPS.LISTTABLES"), null, DSMetaDataCollections.TABLES, new dho210N.HubSpotScriptItem());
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
      return result;
    }

    private dho210N.waV v3Tables;

    /// <summary>
    /// The tables of the CRM v3 schema, as the part's v3 table lister (HubSpotV3ListTablesHandler) gives them, each with
    /// the values it records (table type, internal name, endpoints...) as extra information.
    /// </summary>
    internal override dho210N.waV D(string catalog, string schema, string table, bool refresh) {
      if (v3Tables != null && !refresh)
        return v3Tables;
      dho210N.waV tables = new dho210N.waV();
      foreach (EvdeFen.Script.ScriptItem row in Run(Registered("MELMETRO.HUBSPOTV3ADOOPS.LISTTABLES"), null, new dho210N.HubSpotScriptItem())) {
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
      if (table != null && (DescribedByHandler.Contains(TableName(table)) || dho210N.gg.ScriptFile(this, TableName(table)) != null))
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
    private static readonly HashSet<string> DescribedByHandler = new HashSet<string> { "Contacts", "ContactsInList", "Companies", "Deals", "Tickets" };

    /// <summary>
    /// The columns of a table: for Contacts, Companies, Deals and Tickets those of the column
    /// handler; for the tables with a table script (Engagements, Forms...) those of its info block;
    /// for the other CRM objects Id, then one per property of the table's CRM object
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
        // The CRM v3 tables' columns come from the part's v3 column handler (HubSpotV3ListColumnsHandler): the shared
        // columns of SharedColumnsInternal.rsd, then the object's properties; a table the v3 tables do not hold is refused.
        dho210N.gg.L(this, null, null, table, true, false);
        dho210N.HubSpotScriptItem input = new dho210N.HubSpotScriptItem();
        input.SetValue("tablename", table);
        foreach (EvdeFen.Script.ScriptItem row in Run(Registered("MELMETRO.HUBSPOTV3ADOOPS.LISTCOLUMNS"), null, input))
          result.Rows.Add(row.GetAttr("TableName"), row.GetAttr("ColumnName"), row.GetAttr("DataTypeName"), row.GetAttr("Description"), row.GetAttr("IsKey") == "True" || row.GetAttr("IsKey") == "true");
        return result;
      }
      foreach (string[] t in Tables) {
        if (table != null && !string.Equals(t[0], table, StringComparison.OrdinalIgnoreCase))
          continue;
        if (DescribedByHandler.Contains(t[0]) || dho210N.gg.ScriptFile(this, t[0]) != null) {
          // The part's column handler (FzH) describes these tables from their v1/v2 property
          // definitions; the table scripts (Engagements.rsd, Forms.rsd...) list the others' columns.
          foreach (ColumnInfo c in dho210N.gg.X(this, t[0]).I())
            result.Rows.Add(t[0], c.GetColumnName(), dho210N.DataTypeNames.A(c.GetDataType()), c.GetDescription(), c.GetIsKey());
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
