using System;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>
  /// The SELECT operation (registered as MELMETRO.HUBSPOTADOOPS.SELECT). Contacts, Companies,
  /// Deals and Tickets are read by the two-phase reader HubSpotTwoPhaseReader (ids page by page, then the records
  /// by id), resuming from the input's "rows@next" when an earlier call stopped after a page; so are the email
  /// campaigns updated since a time (WHERE LastUpdatedTime > x, HubSpotCriteriaBuilder's EmailCampaignsRecentlyUpdated).
  /// The other tables: the criteria builder HubSpotCriteriaBuilder gives the address with the WHERE conditions it
  /// can carry, and HubSpotApiCall reads the rows at the address's row path, page by page while
  /// the replies say there are more (or, giving no more-flag, give a total and come back full).
  /// The property histories are read as History says.
  /// </summary>
  internal class HubSpotSelectOperation : IO {
    public void ez(HubSpotOperationContext context) {
      string table = context.GetInput("tablename");
      if (History(table, context))
        return;
      HubSpotAddresses.Kind kind = HubSpotAddresses.TableKind(table);
      if (kind != HubSpotAddresses.Kind.None) {
        new HubSpotTwoPhaseReader().Read(kind, context, new HubSpotScriptItem(), table, -1);
        return;
      }
      CC connection = (CC)context.GetObject("connection");
      SqlQueryStatement select = ((SqlParser)context.GetObject("query")).GetSelect();
      TableColumns columns = gg.p(context, table);
      HubSpotCriteriaBuilder builder = new HubSpotCriteriaBuilder();
      builder.SetTableColumns(columns);
      builder.SetListMembershipsEnabled(connection.xR("ShowListMemberships", true));
      builder.BuildSelectPath(select);
      // The WHERE values (HubSpotCriteriaBuilder.GetCriteriaValues) go to the input item, where a table script gives the rows those the replies do not
      // carry (EmailSubscriptions: the Email the statuses were read for).
      ItemEnumeration criteria = builder.GetCriteriaValues().b();
      while (criteria.vy()) {
        string name = (string)criteria.vx();
        context.GetInputItem().SetValue(name, builder.GetCriteriaValues().V(name));
      }
      HubSpotAddresses.Kind endpoint = builder.GetEndpoint();
      // LastUpdatedTime > x on the campaigns: the recently updated listing (newest first) gives the ids and times
      // down to that time, and HubSpotTwoPhaseReader reads each campaign by its id.
      if (endpoint == HubSpotAddresses.Kind.EmailCampaignsRecentlyUpdated) {
        new HubSpotTwoPhaseReader().Read(endpoint, context, new HubSpotScriptItem(), table, builder.GetLastUpdatedTime());
        return;
      }
      string url = HubSpotAddresses.Read(builder.GetRequestPath(), endpoint);
      // DealAssociations and DealStages (HubSpotSelect: the deal listing, AllDeals, with its parameters): HubSpotCriteriaBuilder gives the
      // tables the Deals kind, whose address is the one deals are created at; the deals are listed where HubSpotTwoPhaseReader lists them.
      bool dealAssociations = ax.fc(table, "DealAssociations");
      bool dealStages = ax.fc(table, "DealStages");
      if ((dealAssociations || dealStages) && endpoint == HubSpotAddresses.Kind.Deals) {
        endpoint = HubSpotAddresses.TableKind("Deals");
        url = HubSpotAddresses.BaseAddress(endpoint) + "?";
      }
      if (string.IsNullOrEmpty(url) || url == "?")
        throw HubSpotErrors.D("Select", "The table {0} is not read by this operation.", table);

      string repeat = HubSpotAddresses.RowsPath(endpoint);
      HubSpotScriptItem settings = new HubSpotScriptItem();
      settings.SetValue("url", url);
      settings.SetValue("repeatelement", repeat);
      foreach (ColumnInfo column in columns.I()) {
        string path = column.GetExtraInfo("other:relativexpath");
        if (!ax.LZ(path)) {
          settings.SetValue("staticxpaths#", repeat.TrimEnd('/') + "/" + path.TrimStart('/'));
          settings.SetValue("staticnames#", column.GetColumnName());
        }
      }
      // The analytics reports (HubSpotSelect.BuildAnalyticsUrl; HubSpotAnalyticsReportRules their rules): HubSpotCriteriaBuilder gives every analytics table one
      // kind, whose address takes the report's dimension and the granularity.
      int report = Array.FindIndex(HubSpotAnalyticsReportRules.Reports, name => ax.fc(name, table));
      string breakdownName = null;
      bool byDate = false;
      if (endpoint == HubSpotAddresses.Kind.InsightsCurrentUsage && report >= 0)
        breakdownName = AnalyticsUrl(report, url, builder, select, columns, settings, out byDate);
      int limit = builder.IsServerSideFiltering() ? select.GetLimit() : -1;
      string countName = HubSpotAddresses.PageSizeParameter(endpoint);
      int pageSize = HubSpotAddresses.PageSize(endpoint);
      if (!ax.LZ(countName) && pageSize > 0) {
        settings.SetValue("paramnames#", countName);
        // DealAssociations asks full pages: its limit counts association rows, not deals (HubSpotSelect).
        settings.SetValue("paramvalues#", (limit > 0 && limit < pageSize && !dealAssociations ? limit : pageSize).ToString());
      }
      // HubSpotSelect gives every listing its form-submission mode (SetFormSubmissionMode).
      HubSpotReadHelpers.SetFormSubmissionMode(table, connection, settings, builder.NeedsFullRecords());
      // HubSpotSelect: the rows below the row path (ActionLookup.GetListPath): a contact's form submissions or identity
      // profiles, an engagement's scheduled tasks, the values of a form's submissions.
      string list = HubSpotAddresses.ListPath(endpoint);
      if (!ax.LZ(list))
        settings.SetValueAt("subrepeatpath", repeat + list, 0);
      Action<HubSpotScriptItem> sink = null;
      int sunk = 0;
      // DealStages (HubSpotSelect): the deals with their stage and its history, without their associations.
      if (dealStages && endpoint == HubSpotAddresses.TableKind("Deals")) {
        settings.SetValue("paramnames#", "includeAssociations");
        settings.SetValue("paramvalues#", "false");
        settings.SetValue("paramnames#", "propertiesWithHistory");
        settings.SetValue("paramvalues#", "dealstage");
        settings.SetValue("paramnames#", "property");
        settings.SetValue("paramvalues#", "dealstage");
      }
      if (dealAssociations) {
        if (endpoint == HubSpotAddresses.TableKind("Deals")) {
          settings.SetValue("paramnames#", "includeAssociations");
          settings.SetValue("paramvalues#", "true");
        }
        sink = row => GetAssociations(row, context, limit, ref sunk);
      }
      // CRMAssociations (HubSpotSelect.WriteResultRows): a reply's results are the ids associated, each id a row with
      // the object and the definition of the WHERE.
      bool crm = ax.fc(table, "CRMAssociations");
      if (crm) {
        string from = builder.GetCriteriaValues().V("fromobjectid"), definition = builder.GetCriteriaValues().V("definitionid");
        sink = row => WriteResultRows(row, from, definition, context, limit, ref sunk);
      }
      // An analytics row (HubSpotSelect.ProcessRow): its breakdown under the report's column (and as its date when
      // summarized by date), the drilldowns of the WHERE.
      if (breakdownName != null) {
        sink = row => {
          row.SetValue(breakdownName, row.GetValue("breakdown"));
          if (byDate)
            row.SetValue("breakdowndate", row.GetValue("breakdown"));
          row.SetValue("FirstDrilldown", (string)builder.GetFilterValues().C("firstdrilldown"));
          row.SetValue("SecondDrilldown", (string)builder.GetFilterValues().C("seconddrilldown"));
          context.PushItem(row);
        };
      }
      // EcommerceSettings (HubSpotSelect): the rows are the property mappings of the four sync settings, which
      // HubSpotRequestHandler.V turns into the table's columns (SettingType from the settings they are in, AppId from the WHERE).
      if (ax.fc(table, "EcommerceSettings")) {
        settings.SetValueAt("subrepeatpath", repeat + "/productSyncSettings/properties", 0);
        settings.SetValueAt("subrepeatpath", repeat + "/lineItemSyncSettings/properties", 1);
        settings.SetValueAt("subrepeatpath", repeat + "/dealSyncSettings/properties", 2);
        settings.SetValueAt("subrepeatpath", repeat + "/contactSyncSettings/properties", 3);
        HubSpotRequestHandler mappings = new HubSpotRequestHandler { criteriaBuilder = builder, callStatementType = StatementType.SELECT };
        sink = row => { context.GetOutputItem().ClearValues("*"); mappings.V(row, context); };
      }
      string offsetName = HubSpotAddresses.PagingParameter(endpoint);
      string offset = null;
      CommandProperties properties = new CommandProperties(context, settings, () => offset = settings.GetValue("childpagingrow"), sink);
      string asked = null;
      while (true) {
        offset = null;
        int before = properties.Pushed;
        new HubSpotApiCall().ExecuteRequest(properties);
        // FormSubmissions (HubSpotSelect): a reply that gives the next page's "after" (paging.next.after, read as "offset") has more.
        if (ax.LZ(offset) && ax.fc(table, "FormSubmissions"))
          offset = properties.Value("offset");
        if (ax.LZ(offset) && properties.Value("has-more") == null)
          offset = NextByTotal(properties, properties.Pushed - before, pageSize);
        // The association sinks' limit counts the rows they push (HubSpotSelect's rows), the others' the reply's rows.
        if (ax.LZ(offset) || ax.LZ(offsetName) || offset == asked || (limit >= 0 && (dealAssociations || crm ? sunk : properties.Pushed) >= limit))
          return;
        asked = offset;
        SetParameter(settings, offsetName, offset);
      }
    }

    /// <summary>
    /// HubSpotSelect's rule for a reply that gives no more-flag: when it gives a total and the page
    /// came back full, the next page is at the reply's offset plus the page size; else there is none.
    /// </summary>
    private static string NextByTotal(CommandProperties properties, int read, int pageSize) {
      if (pageSize <= 0 || read != pageSize || ax.fV(properties.Value("total"), 0L) <= 0)
        return null;
      return (ax.fV(properties.Value("offset"), 0L) + pageSize).ToString();
    }

    /// <summary>
    /// HubSpotSelect.WriteResultRows: the ids of a reply's results (a list), each a row: results and ToObjectId the id,
    /// FromObjectId and DefinitionId those the address was built from; pushed while the rows pushed are within the limit.
    /// </summary>
    private static void WriteResultRows(HubSpotScriptItem outer, string from, string definition, HubSpotOperationContext context, int limit, ref int pushed) {
      string results = outer.GetValue("results");
      if (results == null)
        return;
      foreach (string id in results.Trim('[', ']').Split(',')) {
        string result = id.Trim().Trim('"');
        if (result.Length == 0 || (limit >= 0 && pushed >= limit))
          continue;
        pushed++;
        HubSpotScriptItem row = new HubSpotScriptItem();
        row.SetValue("results", result);
        row.SetValue("ToObjectId", result);
        row.SetValue("FromObjectId", from);
        row.SetValue("DefinitionId", definition);
        context.PushItem(row);
      }
    }

    /// <summary>
    /// HubSpotSelect.GetAssociations: the companies and the contacts associated with a deal, each a row with the deal's id,
    /// the id associated and COMPANY or CONTACT; pushed while the rows pushed are within the limit.
    /// </summary>
    private static void GetAssociations(HubSpotScriptItem outer, HubSpotOperationContext context, int limit, ref int pushed) {
      string dealId = outer.GetValue("dealId");
      string[][] kinds = { new[] { outer.GetValue("associations_AssociatedCompanyIds"), "COMPANY" }, new[] { outer.GetValue("associations_AssociatedVids"), "CONTACT" } };
      foreach (string[] kind in kinds) {
        if (ax.LZ(kind[0]))
          continue;
        foreach (string id in kind[0].Trim('[', ']').Split(',')) {
          string associated = id.Trim().Trim('"');
          if (associated.Length == 0 || (limit >= 0 && pushed >= limit))
            continue;
          pushed++;
          HubSpotScriptItem row = new HubSpotScriptItem();
          row.SetValue("DealId", dealId);
          row.SetValue("AssociatedId", associated);
          row.SetValue("AssociationType", kind[1]);
          context.PushItem(row);
        }
      }
    }

    /// <summary>
    /// HubSpotSelect.BuildAnalyticsUrl: the report's address for its dimension (a column marked other:isdimension, else the
    /// report's own) and the WHERE's granularity (total when none), checked against the report's rules (HubSpotAnalyticsReportRules); the
    /// start and end days (yyyyMMdd) the WHERE does not give: the day before the end, or yesterday, to the day after
    /// the start. Other than total, every member of the reply is a repeat element (its name pushed as the breakdown, or
    /// as its date). Gives the report's breakdown column.
    /// </summary>
    private static string AnalyticsUrl(int report, string url, HubSpotCriteriaBuilder builder, SqlQueryStatement select, TableColumns columns, HubSpotScriptItem settings, out bool byDate) {
      string[] dimensions = { "standard-pages", "totals", "sessions", "event-completions", "forms", "social-assists" };
      string[] names = { "StandardPages", "Totals", "Sessions", "EventCompletions", "Forms", "SocialAssists" };
      string dimension = dimensions[report];
      string column = names[report];
      int count = 0;
      bool wildcard = false;
      foreach (SqlColumn selected in select.GetColumns()) {
        if (selected is SqlWildcardColumn) {
          wildcard = true;
          break;
        }
        ColumnInfo info = columns.I(selected.GetColumnName());
        if (info != null && ax.fM(info.GetExtraInfo("other:isdimension"), false)) {
          if (count++ > 0)
            throw HubSpotErrors.D("500", "You have to specify only one dimension.");
          column = info.GetColumnName();
          dimension = info.GetExtraInfo("other:dimensionname");
        }
      }
      // Only the contents and breakdowns take the dimension selected; the others have their own.
      if (report > 1 || wildcard || count == 0) {
        dimension = dimensions[report];
        column = names[report];
      }
      string granularity = builder.GetCriteriaValues().V("granularity");
      if (ax.LZ(granularity))
        granularity = "total";
      HubSpotAnalyticsReportRules.Initialize();
      int period = HubSpotAnalyticsReportRules.PeriodIndex(granularity);
      HubSpotAnalyticsReportRules.CheckDimensions(report, dimension);
      JavaStyleList<string> filters = new JavaStyleList<string>();
      ItemEnumeration keys = builder.GetFilterValues().q();
      while (keys.vy())
        filters.Add((string)keys.vx());
      HubSpotAnalyticsReportRules.CheckFilters(report, period, filters);
      byDate = granularity.ToLowerInvariant().StartsWith("summarize/");
      if (!ax.fc(granularity, "total")) {
        settings.SetValue("repeatelement", "/json/*");
        settings.SetValue("pushrepeatelementname", byDate ? "breakdown" : "breakdowndate");
      }
      // ORDER BY one column: the service sorts by the column's path in the reply (a measure not declared: its name).
      SqlCollection<SqlOrderSpec> orderBy = select.GetOrderBy();
      if (orderBy.Size() == 1) {
        ColumnInfo sorted = columns.I(orderBy.Get(0).GetResolvedColumnName());
        string path = sorted == null ? null : sorted.GetExtraInfo("other:relativexpath");
        settings.SetValue("paramnames#", "sort");
        settings.SetValue("paramvalues#", (ax.LZ(path) ? orderBy.Get(0).GetResolvedColumnName() : path).Replace("/", ""));
        settings.SetValue("paramnames#", "sortDir");
        settings.SetValue("paramvalues#", orderBy.Get(0).GetOrder() == SortOrder.Asc ? "ASC" : "DESC");
      }
      string start = (string)builder.GetFilterValues().C("startdate"), end = (string)builder.GetFilterValues().C("enddate");
      DateTime reference;
      if (ax.LZ(start)) {
        reference = (ax.LZ(end) ? DateTime.Now : Day(end)).AddDays(-1);
        settings.SetValue("paramnames#", "start");
        settings.SetValue("paramvalues#", reference.ToString("yyyyMMdd"));
      } else {
        reference = Day(start);
      }
      if (ax.LZ(end)) {
        settings.SetValue("paramnames#", "end");
        settings.SetValue("paramvalues#", reference.AddDays(1).ToString("yyyyMMdd"));
      }
      settings.SetValue("url", string.Format(url, dimension, granularity));
      return column;
    }

    /// <summary>
    /// The property histories (HubSpotSelect.ProcessPropertiesHistoryTables): a row of ContactPropertiesHistory,
    /// DealPropertiesHistory or CompanyPropertiesHistory is a version of a property of a contact, deal or company, read
    /// in sink mode (value_and_history; PropertyJsonWriter gives each version its property and its record's id) below
    /// each property of the object's table (its other:relativexpath "/properties/x/value" as ".../x/versions"), its
    /// property named as the table's column (HubSpotReadHelpers.MapHistoryPropertyName). HubSpotCriteriaBuilder's PropertyName = / IN narrow the properties to those, != / NOT
    /// IN leave those out, and without either all are read (HubSpotCriteriaBuilder: the filters "narrow" them; HubSpotSelect's test would
    /// take none, its selected and unique column lists being the engine's). The contacts are read by HubSpotTwoPhaseReader (their ids from the listing, then 25 a request by vid); the deals
    /// and companies from their listings, the properties asked as propertiesWithHistory (in several requests when they
    /// are too many for one address, SplitProperties), each request paged by its offset. False for the other tables.
    /// </summary>
    private static bool History(string table, HubSpotOperationContext context) {
      string parent = ax.fc(table, "ContactPropertiesHistory") ? "Contacts" : ax.fc(table, "DealPropertiesHistory") ? "Deals"
        : ax.fc(table, "CompanyPropertiesHistory") ? "Companies" : null;
      if (parent == null)
        return false;
      CC connection = (CC)context.GetObject("connection");
      HubSpotCriteriaBuilder builder = new HubSpotCriteriaBuilder();
      TableColumns own = gg.p(context, table);
      builder.SetTableColumns(own);
      builder.SetListMembershipsEnabled(connection.xR("ShowListMemberships", true));
      SqlQueryStatement query = ((SqlParser)context.GetObject("query")).GetSelect();
      builder.BuildSelectPath(query);
      bool contacts = parent == "Contacts";
      HubSpotAddresses.Kind endpoint = builder.GetEndpoint();
      string repeat = contacts ? HubSpotAddresses.RowsPath(HubSpotAddresses.Kind.cmd) : HubSpotAddresses.RowsPath(endpoint);
      HubSpotScriptItem settings = new HubSpotScriptItem();
      wQJ<string, string> names = new wQJ<string, string>();
      System.Collections.Generic.List<ColumnInfo> chosen = new System.Collections.Generic.List<ColumnInfo>();
      foreach (ColumnInfo info in gg.w(context, parent)) {
        string path = info.GetExtraInfo("other:relativexpath"), selectName = info.GetExtraInfo("other:selectname"), column = info.GetColumnName();
        if (ax.LZ(path) || !path.StartsWith("/properties/"))
          continue;
        if (builder.GetIncludedProperties().Size() > 0 ? !builder.GetIncludedProperties().Exists(n => ax.fc(n, column)) : builder.GetExcludedProperties().Exists(n => ax.fc(n, column)))
          continue;
        if (!ax.LZ(selectName))
          names.V(selectName, column);
        settings.SetValue("propertyrepeatelement#", repeat + path.Replace("/value", "/versions"));
        chosen.Add(info);
      }
      // No property, no rows (HubSpotSelect returns before any request).
      if (settings.GetValueCount("propertyrepeatelement") == 0)
        return true;
      foreach (string id in builder.GetHistoryIds())
        settings.SetValue("idlist#", id);
      if (contacts) {
        new HubSpotTwoPhaseReader().ReadWithColumnMappings(HubSpotAddresses.Kind.cmd, context, settings, table, -1, names);
        return true;
      }
      string url = builder.GetRequestPath();
      if (ax.LZ(url) || url == "?")
        throw HubSpotErrors.D("Select", "The table {0} is not read by this operation.", table);
      settings.SetValue("setusesink", "true");
      settings.SetValue("paramnames#", "propertyMode");
      settings.SetValue("paramvalues#", "value_and_history");
      string countName = HubSpotAddresses.PageSizeParameter(endpoint);
      if (!ax.LZ(countName) && HubSpotAddresses.PageSize(endpoint) > 0) {
        settings.SetValue("paramnames#", countName);
        settings.SetValue("paramvalues#", HubSpotAddresses.PageSize(endpoint).ToString());
      }
      System.Collections.Generic.Queue<string[]> pages = new System.Collections.Generic.Queue<string[]>();
      System.Text.StringBuilder all = new System.Text.StringBuilder();
      foreach (ColumnInfo info in chosen)
        if (!ax.LZ(info.GetExtraInfo("other:selectname")))
          all.Append("&propertiesWithHistory=" + info.GetExtraInfo("other:selectname"));
      // HubSpotSelect counts its columns: the query's (* the table's) and the properties.
      int counted = chosen.Count + System.Linq.Enumerable.Sum(query.GetColumns(), c => c is SqlWildcardColumn ? own.r() : 1);
      if (all.Length < MaxUrlLength && counted <= MaxProperties) {
        foreach (ColumnInfo info in chosen)
          if (!ax.LZ(info.GetExtraInfo("other:selectname"))) {
            settings.SetValue("paramnames#", "propertiesWithHistory");
            settings.SetValue("paramvalues#", info.GetExtraInfo("other:selectname"));
          }
        pages.Enqueue(new[] { url, null });
      } else {
        foreach (string part in SplitPropertyParameters(chosen, MaxUrlLength, MaxProperties, "propertiesWithHistory"))
          pages.Enqueue(new[] { url + part, pages.Count == 0 ? null : "0" });
      }
      string idName = parent == "Deals" ? "dealId" : "companyId", last = null;
      Action<HubSpotScriptItem> sink = row => {
        // HubSpotSelect.ProcessRow: the writer gives a record's id to the first version read of it; its other versions carry it on.
        if (!ax.LZ(row.GetValue(idName)))
          last = row.GetValue(idName);
        row.SetValue(idName, last);
        HubSpotReadHelpers.MapHistoryPropertyName(row, names);
        if (parent == "Deals" && ax.fc(row.GetValue("propertyname"), "DealID") && ax.LZ(row.GetValue("timestamp")))
          return;
        context.PushItem(row);
      };
      string offsetName = HubSpotAddresses.PagingParameter(endpoint), offset = null;
      CommandProperties properties = new CommandProperties(context, settings, () => offset = settings.GetValue("childpagingrow"), sink);
      while (pages.Count > 0) {
        string[] page = pages.Dequeue();
        settings.SetValue("url", page[0]);
        if (page[1] != null && !ax.LZ(offsetName))
          SetParameter(settings, offsetName, page[1]);
        offset = null;
        new HubSpotApiCall().ExecuteRequest(properties);
        // HubSpotSelect: a page that says there are more gives the next page of the same address at its offset.
        if (!ax.LZ(offset) && offset != page[1])
          pages.Enqueue(new[] { page[0], offset });
      }
      return true;
    }

    /// <summary>HubSpotSelect's bounds of one address's properties: its length and the count of its properties.</summary>
    private const int MaxUrlLength = 7500, MaxProperties = 250;

    /// <summary>
    /// HubSpotSelect.SplitPropertyParameters: the properties as "&amp;name=x" parameters, in parts that each stay within
    /// the length and count given.
    /// </summary>
    private static System.Collections.Generic.List<string> SplitPropertyParameters(System.Collections.Generic.List<ColumnInfo> properties, int maxLength, int maxCount, string type) {
      System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
      System.Text.StringBuilder current = new System.Text.StringBuilder();
      int count = 0;
      foreach (ColumnInfo column in properties) {
        string parameter = "&" + type + "=" + column.GetExtraInfo("other:selectname");
        if (!(count <= maxCount && !((current + parameter).Length > maxLength))) {
          parts.Add(current.ToString());
          current = new System.Text.StringBuilder();
          count = 1;
        }
        current.Append(parameter);
        count++;
      }
      if (current.Length > 0)
        parts.Add(current.ToString());
      return parts;
    }

    /// <summary>A day the WHERE gives, as HubSpotCriteriaBuilder sends it (yyyyMMdd) or as a date.</summary>
    private static DateTime Day(string value) {
      DateTime day;
      return DateTime.TryParseExact(value, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out day)
        ? day : DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Sets a request parameter, replacing the value it has.</summary>
    private static void SetParameter(HubSpotScriptItem settings, string name, string value) {
      for (int index = 0; index < settings.GetValueCount("paramnames"); index++) {
        if (settings.GetValueAt("paramnames", index) == name) {
          settings.SetValueAt("paramvalues", value, index);
          return;
        }
      }
      settings.SetValue("paramnames#", name);
      settings.SetValue("paramvalues#", value);
    }
  }
}
